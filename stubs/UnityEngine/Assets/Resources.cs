// Stand-in for the Unity engine: UnityEngine.Resources. Load looks, in order, for: a data file under one of
// EngineHost.ResourceFolders (a TextAsset: .txt .xml .json .bytes ..., names matched ignoring case); an
// object the host registered under the path (EngineHost.RegisterResource); and, when the path's last part
// names a Component type, a blank placeholder prefab with that component (missing art is a blank
// placeholder), whose serialized Component/GameObject fields hold blank child objects of the field's type.
// Otherwise null. A path loads the same object each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly string[] s_aTextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		private static readonly Dictionary<string, Object> s_dLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, Type> s_dComponentTypes = new Dictionary<string, Type>();
		private static int s_iSearchedAssemblies;
		internal static readonly Dictionary<string, Object> s_dRegistered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void Clear()
		{
			s_dLoaded.Clear();
			s_dRegistered.Clear();
		}

		internal static string NormalizePath(string sPath)
		{
			return sPath.Replace('\\', '/').Trim('/');
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			Type pType = systemTypeInstance ?? typeof(Object);
			string sPath = NormalizePath(path);

			if (pType.IsAssignableFrom(typeof(TextAsset)))
			{
				Object pFile = LoadFile(sPath);
				if (pFile != null)
					return pFile;
			}

			if (s_dRegistered.TryGetValue(sPath, out Object pRegistered))
			{
				Object pMatch = Match(pRegistered, pType);
				if (pMatch != null)
					return pMatch;
			}

			return Match(LoadPlaceholder(sPath), pType);
		}

		// The asset itself, or for a prefab the GameObject or its root component of the type asked for.
		private static Object Match(Object pAsset, Type pType)
		{
			if (pAsset == null)
				return null;
			if (pType.IsInstanceOfType(pAsset))
				return pAsset;
			GameObject pObject = pAsset as GameObject;
			if ((object)pObject == null && pAsset is Component)
				pObject = ((Component)pAsset).gameObject;
			if (pObject == null)
				return null;
			if (pType.IsInstanceOfType(pObject))
				return pObject;
			return pObject.GetComponent(pType);
		}

		#region Files

		private static Object LoadFile(string sPath)
		{
			string sKey = "file:" + sPath;
			if (s_dLoaded.TryGetValue(sKey, out Object pCached) && pCached != null)
				return pCached;
			foreach (string sFolder in EngineHost.ResourceFolders)
			{
				string sFile = FindFile(sFolder, sPath);
				if (sFile == null)
					continue;
				TextAsset pAsset = new TextAsset(Path.GetFileName(sPath), File.ReadAllBytes(sFile));
				s_dLoaded[sKey] = pAsset;
				return pAsset;
			}
			return null;
		}

		private static string FindFile(string sFolder, string sPath)
		{
			if (string.IsNullOrEmpty(sFolder) || !Directory.Exists(sFolder))
				return null;
			string[] aParts = sPath.Split('/');
			string sDirectory = sFolder;
			for (int i = 0; i < aParts.Length - 1; i++)
			{
				sDirectory = FindEntry(Directory.GetDirectories(sDirectory), aParts[i], null);
				if (sDirectory == null)
					return null;
			}
			string sLast = aParts[aParts.Length - 1];
			foreach (string sExtension in s_aTextExtensions)
			{
				string sFile = FindEntry(Directory.GetFiles(sDirectory), sLast, sExtension);
				if (sFile != null)
					return sFile;
			}
			return null;
		}

		// The entry named so (an exact match first, then ignoring case).
		private static string FindEntry(string[] aEntries, string sName, string sExtension)
		{
			string sWanted = sName + (sExtension ?? "");
			string sFound = null;
			foreach (string sEntry in aEntries)
			{
				string sEntryName = Path.GetFileName(sEntry);
				if (sEntryName == sWanted)
					return sEntry;
				if (sFound == null && string.Equals(sEntryName, sWanted, StringComparison.OrdinalIgnoreCase))
					sFound = sEntry;
			}
			return sFound;
		}

		#endregion

		#region Placeholders

		private static Object LoadPlaceholder(string sPath)
		{
			string sKey = "placeholder:" + sPath;
			if (s_dLoaded.TryGetValue(sKey, out Object pCached) && pCached != null)
				return pCached;
			string sName = sPath.Substring(sPath.LastIndexOf('/') + 1);
			Type pType = FindComponentType(sName);
			if (pType == null)
				return null;

			GameObject pPrefab = GameObject.CreateAsset(sName);
			Component pComponent = pPrefab.AddComponent(pType);
			if (pComponent != null)
			{
				foreach (FieldInfo pField in SerializedFields.Get(pType))
				{
					Type pFieldType = pField.FieldType;
					bool bObject = pFieldType == typeof(GameObject);
					bool bComponent = typeof(Component).IsAssignableFrom(pFieldType) && !pFieldType.IsAbstract;
					if ((!bObject && !bComponent) || pField.DeclaringType.Assembly == typeof(Object).Assembly || pField.GetValue(pComponent) as Object != null)
						continue;
					GameObject pChild = new GameObject(pField.Name);
					pChild.transform.SetParent(pPrefab.transform, false);
					pField.SetValue(pComponent, bObject ? (object)pChild : pChild.GetComponent(pFieldType) ?? pChild.AddComponent(pFieldType));
				}
			}
			s_dLoaded[sKey] = pPrefab;
			return pPrefab;
		}

		// A non-abstract Component type with that simple name in the loaded assemblies (the game's first).
		private static Type FindComponentType(string sName)
		{
			Assembly[] aAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (aAssemblies.Length != s_iSearchedAssemblies)
			{
				// Names not found before may be found in assemblies loaded since.
				s_dComponentTypes.Clear();
				s_iSearchedAssemblies = aAssemblies.Length;
			}
			if (s_dComponentTypes.TryGetValue(sName, out Type pCached))
				return pCached;
			Type pFound = null;
			foreach (Assembly pAssembly in aAssemblies)
			{
				Type[] aTypes;
				try
				{
					aTypes = pAssembly.GetTypes();
				}
				catch (ReflectionTypeLoadException pException)
				{
					aTypes = pException.Types;
				}
				foreach (Type pType in aTypes)
				{
					if (pType == null || pType.Name != sName || pType.IsAbstract || pType.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(pType))
						continue;
					if (pFound == null || pAssembly.GetName().Name == "Assembly-CSharp")
						pFound = pType;
				}
			}
			s_dComponentTypes[sName] = pFound;
			return pFound;
		}

		#endregion
	}
}
