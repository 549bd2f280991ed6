// The host's handle on the engine stand-in (no Unity counterpart): boots it, loads the first scene and runs simulated frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class EngineHost {
		// Logged exceptions and LogError texts since Boot.
		public static readonly List<string> Errors = new List<string>();

		public static void Boot(string resourcesRoot = null, string persistentDataPath = null, string deviceId = null) {
			Engine.Reset();
			Time.Reset();
			Resources.Reset(resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"));
			Application.Reset(persistentDataPath);
			PlayerPrefs.Reset();
			SystemInfo.Reset(deviceId);
			Random.rng = new System.Random(0);
			Errors.Clear();
		}
		public static void LoadScene(string name) {
			Engine.level = name;
			Engine.LoadLevel();
		}
		// A touch on the OnGUI button of that text, seen in the next frame.
		public static void PressButton(string text) { GUILayout.pressed = text; }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
		public static bool RunUntil(Func<bool> condition, int maxFrames) {
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) return true;
				Engine.Frame();
			}
			return condition();
		}
		// The active scene's root objects, DontDestroyOnLoad ones included.
		public static GameObject[] SceneRoots { get { return Engine.objects.Where(o => !o.destroyed && (object)o.transform.parentT == null).ToArray(); } }
	}
}
