// Stand-in for the Unity engine: UnityEngine.EngineHost is NOT a Unity type. It is the stand-in's public
// entry for whoever plays the Unity player's part (the Host program, the tests):
//   RunFrame / RunFrames / RunSeconds  run the player loop, one frame = FixedStep simulated seconds:
//                                      Input begin-frame, pending scene loads, FixedUpdate steps (each with a
//                                      physics step and WaitForFixedUpdate), Start, Update, Invoke timers,
//                                      coroutines, LateUpdate, end of frame (WaitForEndOfFrame, destroys);
//   RegisterScene, BuildScenes         what each scene holds (a build callback) and the build index order;
//   RegisterResource, CreatePrefab     objects Resources.Load finds by path, and prefabs kept out of scenes;
//   ResourceFolders                    folders searched for Resources data files;
//   PersistentDataPath                 Application.persistentDataPath;
//   PendingWebRequests                 WWW requests not answered yet (a host lets real time pass meanwhile);
//   Quit, IsQuitting, SendApplicationPause/Focus   the application's messages;
//   Reset                              back to a blank engine (for tests).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly Dictionary<string, Action> s_dSceneBuilders = new Dictionary<string, Action>();

		// Unscaled seconds per frame.
		public static float FixedStep { get; set; } = 1f / 60f;

		// Scene names by build index (RegisterScene appends the ones not listed yet).
		public static readonly List<string> BuildScenes = new List<string>();

		public static readonly List<string> ResourceFolders = new List<string> { Path.Combine(Directory.GetCurrentDirectory(), "Resources") };

		public static string PersistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");

		public static int PendingWebRequests
		{
			get { return WWW.s_iPending; }
		}

		// Set by Application.Quit (the host ends its loop); OnApplicationQuit is sent at the end of that frame.
		public static bool IsQuitting { get; private set; }

		public static void RunFrame()
		{
			EngineLoop.RunFrame(FixedStep);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !IsQuitting; i++)
				RunFrame();
		}

		// Runs the frames that make up that many unscaled seconds (at least one).
		public static void RunSeconds(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / FixedStep - 0.0001)));
		}

		public static void RegisterScene(string name, Action build)
		{
			s_dSceneBuilders[name] = build;
			if (!BuildScenes.Contains(name))
				BuildScenes.Add(name);
		}

		// An object Resources.Load returns for the path (a prefab GameObject is taken out of the scenes).
		public static void RegisterResource(string path, Object obj)
		{
			GameObject pObject = obj as GameObject;
			if ((object)pObject == null && obj is Component)
				pObject = ((Component)obj).gameObject;
			if ((object)pObject != null)
			{
				GameObject pRoot = pObject.Root();
				pRoot.m_bAsset = true;
				pRoot.m_pScene = null;
				EngineLoop.SyncTree(pRoot);
			}
			Resources.s_dRegistered[Resources.NormalizePath(path)] = obj;
		}

		// A root GameObject that is a prefab from its birth: not in any scene, its scripts get no Awake or
		// Update; Instantiate copies of it are live. Build children under it before adding their components.
		public static GameObject CreatePrefab(string name)
		{
			return GameObject.CreateAsset(name);
		}

		public static void Quit()
		{
			IsQuitting = true;
			EngineLoop.RequestQuit();
		}

		public static void SendApplicationPause(bool paused)
		{
			EngineLoop.SendToAll("OnApplicationPause", paused, true);
		}

		public static void SendApplicationFocus(bool focused)
		{
			EngineLoop.SendToAll("OnApplicationFocus", focused, true);
		}

		// Forgets every object, scene, registered scene and resource; time back to 0. The folders stay.
		public static void Reset()
		{
			EngineLoop.Clear();
			SceneManager.ResetScenes();
			s_dSceneBuilders.Clear();
			BuildScenes.Clear();
			Resources.Clear();
			Time.ResetClock();
			IsQuitting = false;
			EngineServiceRunner.ResetServices();
			Physics.Reset();
		}
	}
}
