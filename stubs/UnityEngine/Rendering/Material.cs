// Stand-in for the Unity engine: UnityEngine.Material, a set of named shader properties (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private const string MAIN_TEXTURE = "_MainTex";

		private readonly Dictionary<string, Color> m_pColors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_pFloats = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_pTextures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> m_pOffsets = new Dictionary<string, Vector2>();

		internal Material()
		{
			name = "Default-Material";
		}

		public Material(Material source)
		{
			name = source.name;
			m_pColors = new Dictionary<string, Color>(source.m_pColors);
			m_pFloats = new Dictionary<string, float>(source.m_pFloats);
			m_pTextures = new Dictionary<string, Texture>(source.m_pTextures);
			m_pOffsets = new Dictionary<string, Vector2>(source.m_pOffsets);
		}

		public Texture mainTexture
		{
			get { return GetTexture(MAIN_TEXTURE); }
			set { SetTexture(MAIN_TEXTURE, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MAIN_TEXTURE); }
			set { SetTextureOffset(MAIN_TEXTURE, value); }
		}

		public void SetColor(string name, Color value)
		{
			m_pColors[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			m_pFloats[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			m_pTextures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture pValue;
			// An unset name gives null silently here. Unity also returns null, but logs an error
			// when the material's shader lacks that texture property.
			return m_pTextures.TryGetValue(name, out pValue) ? pValue : null;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			m_pOffsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 vValue;
			return m_pOffsets.TryGetValue(name, out vValue) ? vValue : Vector2.zero;
		}
	}
}
