// Stand-in for UnityEngine's Application: level loading through the host's scene builders, platform, paths, URLs and quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// In this stub platform always reports OSXPlayer whatever machine runs it, unlike Unity, which
	/// reports the running platform; Quit only flags QuitRequested and sends OnApplicationQuit,
	/// where Unity closes the player.
	/// </summary>
	public static class Application
	{
		internal static List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get { return RuntimePlatform.OSXPlayer; } }
		public static int targetFrameRate = -1;
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static string temporaryCachePath { get { string p = Path.Combine(EngineHost.DataPath, "Cache"); Directory.CreateDirectory(p); return p; } }
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }

		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
		public static void Quit()
		{
			QuitRequested = true;
			Debug.Log("Application.Quit");
			foreach (MonoBehaviour b in Engine.Behaviours()) Engine.Call(b, "OnApplicationQuit", null, false);
		}

		// The level changes at the end of the frame: objects not kept with DontDestroyOnLoad go, then the host's builder runs.
		public static void LoadLevel(string name) { Engine.PendingLevel = name; }
		public static void LoadLevel(int index) { LoadLevel(s_scenes[index].Key); }

		internal static void DoLoadLevel()
		{
			string name = Engine.PendingLevel;
			Engine.PendingLevel = null;
			foreach (GameObject root in new List<GameObject>(Engine.Roots())) if (!root.m_keep) Engine.DestroyNow(root);
			loadedLevelName = name;
			int i = s_scenes.FindIndex(p => p.Key == name);
			if (i >= 0) s_scenes[i].Value();
			else Debug.LogError("Level '" + name + "' is not known to the host");
		}

		internal static void Reset() { s_scenes.Clear(); loadedLevelName = ""; targetFrameRate = -1; OpenedURLs.Clear(); QuitRequested = false; }
	}
}
