// Stand-in for the Unity engine: UnityEngine.LayerMask (the project's layer names).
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
	}
}
