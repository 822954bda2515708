// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager. What a scene holds is built by a
// callback the host registers (EngineHost.RegisterScene); the build index is the scene's place in
// EngineHost.BuildScenes. A load happens at the start of the next frame (an asynchronous one a frame
// later): a single load destroys every root object not kept by DontDestroyOnLoad, then builds the scene;
// the scene's objects get Awake/OnEnable once it is built, then sceneLoaded and OnLevelWasLoaded(index).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		private sealed class PendingLoad
		{
			public string m_sName;
			public LoadSceneMode m_eMode;
			public int m_iReadyFrame;
			public AsyncOperation m_pOperation;
		}

		private static readonly Dictionary<int, SceneData> s_dScenes = new Dictionary<int, SceneData>();
		private static readonly List<SceneData> s_lLoaded = new List<SceneData>();
		private static readonly List<PendingLoad> s_lPending = new List<PendingLoad>();
		private static SceneData s_pActive;
		private static SceneData s_pLoading;
		private static int s_iNextHandle;
		internal static SceneData s_pDontDestroyScene;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static event Action<Scene> sceneUnloaded;

		static SceneManager()
		{
			ResetScenes();
		}

		// Back to the start: one empty, untitled scene is loaded and active.
		internal static void ResetScenes()
		{
			s_dScenes.Clear();
			s_lLoaded.Clear();
			s_lPending.Clear();
			s_pLoading = null;
			sceneLoaded = null;
			sceneUnloaded = null;
			s_pDontDestroyScene = NewScene("DontDestroyOnLoad", -1);
			s_pActive = NewScene("", -1);
			s_lLoaded.Add(s_pActive);
		}

		private static SceneData NewScene(string sName, int iBuildIndex)
		{
			SceneData pScene = new SceneData { m_iHandle = ++s_iNextHandle, m_sName = sName, m_iBuildIndex = iBuildIndex, m_bLoaded = true };
			s_dScenes[pScene.m_iHandle] = pScene;
			return pScene;
		}

		internal static SceneData GetData(int iHandle)
		{
			s_dScenes.TryGetValue(iHandle, out SceneData pScene);
			return pScene;
		}

		// The scene new objects go into: the one being built, else the active one.
		internal static SceneData CreationScene
		{
			get { return s_pLoading ?? s_pActive; }
		}

		public static Scene GetActiveScene()
		{
			return new Scene(s_pActive.m_iHandle);
		}

		public static Scene GetSceneByName(string name)
		{
			string sName = SceneName(name);
			foreach (SceneData pScene in s_lLoaded)
			{
				if (pScene.m_sName == sName)
					return new Scene(pScene.m_iHandle);
			}
			return new Scene(0);
		}

		#region Load

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Request(SceneName(sceneName), mode, false);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Request(SceneName(sceneName), LoadSceneMode.Single, true);
		}

		private static string SceneName(string sName)
		{
			return sName != null && sName.EndsWith(".unity") ? Path.GetFileNameWithoutExtension(sName) : sName;
		}

		private static AsyncOperation Request(string sName, LoadSceneMode eMode, bool bAsync)
		{
			if (sName == null)
				return null;
			if (!EngineHost.s_dSceneBuilders.ContainsKey(sName))
			{
				Debug.LogError("Scene '" + sName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation pOperation = new AsyncOperation();
			s_lPending.Add(new PendingLoad { m_sName = sName, m_eMode = eMode, m_iReadyFrame = Time.s_iFrameCount + (bAsync ? 2 : 1), m_pOperation = pOperation });
			return bAsync ? pOperation : null;
		}

		// At the start of a frame: the loads that are due, in the order asked for.
		internal static void ProcessPendingLoads()
		{
			while (s_lPending.Count > 0)
			{
				PendingLoad pLoad = s_lPending[0];
				if (pLoad.m_iReadyFrame > Time.s_iFrameCount || !pLoad.m_pOperation.allowSceneActivation)
					return;
				s_lPending.RemoveAt(0);
				Load(pLoad.m_sName, pLoad.m_eMode);
				pLoad.m_pOperation.Complete();
			}
		}

		private static void Load(string sName, LoadSceneMode eMode)
		{
			SceneData pScene = NewScene(sName, EngineHost.BuildScenes.IndexOf(sName));
			if (eMode == LoadSceneMode.Single)
			{
				// Objects made while the old scenes go (in OnDestroy) land in the new one.
				SceneData[] aOld = s_lLoaded.ToArray();
				s_pActive = pScene;
				foreach (SceneData pOld in aOld)
					Unload(pOld);
			}
			s_lLoaded.Add(pScene);

			SceneData pOuterLoading = s_pLoading;
			s_pLoading = pScene;
			EngineLoop.BeginSuspend();
			try
			{
				EngineHost.s_dSceneBuilders[sName]();
			}
			catch (Exception pException)
			{
				Debug.LogException(pException);
			}
			finally
			{
				s_pLoading = pOuterLoading;
				EngineLoop.EndSuspend();
			}

			Action<Scene, LoadSceneMode> pLoaded = sceneLoaded;
			if (pLoaded != null)
				pLoaded(new Scene(pScene.m_iHandle), eMode);
			EngineLoop.SendToAll("OnLevelWasLoaded", pScene.m_iBuildIndex, true);
		}

		#endregion

		#region Unload

		public static bool UnloadScene(string sceneName)
		{
			return UnloadScene(GetSceneByName(sceneName));
		}

		public static bool UnloadScene(Scene scene)
		{
			SceneData pScene = GetData(scene.handle);
			if (pScene == null || !s_lLoaded.Contains(pScene))
				return false;
			if (s_lLoaded.Count == 1)
			{
				Debug.LogWarning("Unloading the last loaded scene " + pScene.m_sName + ", is not supported.");
				return false;
			}
			Unload(pScene);
			if (s_pActive == pScene)
				s_pActive = s_lLoaded[0];
			return true;
		}

		private static void Unload(SceneData pScene)
		{
			EngineLoop.DestroyScene(pScene);
			pScene.m_bLoaded = false;
			s_lLoaded.Remove(pScene);
			Action<Scene> pUnloaded = sceneUnloaded;
			if (pUnloaded != null)
				pUnloaded(new Scene(pScene.m_iHandle));
		}

		#endregion
	}
}
