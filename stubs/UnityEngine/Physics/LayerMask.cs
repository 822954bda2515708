// Stand-in for the Unity engine: UnityEngine.LayerMask (layer bits and the project's layer names).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers plus the named layers the code asks for.
		private static readonly Dictionary<int, string> s_dictNames = new Dictionary<int, string>
		{
			{ 0, "Default" },
			{ 1, "TransparentFX" },
			{ 2, "Ignore Raycast" },
			{ 4, "Water" },
			{ 5, "UI" },
			{ 8, "2D UI" }
		};

		private int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			string sName;
			return s_dictNames.TryGetValue(layer, out sName) ? sName : "";
		}

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in s_dictNames)
			{
				if (pair.Value == layerName)
				{
					return pair.Key;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int iMask = 0;
			foreach (string sName in layerNames)
			{
				int iLayer = NameToLayer(sName);
				if (iLayer != -1)
				{
					iMask |= 1 << iLayer;
				}
			}
			return iMask;
		}
	}
}
