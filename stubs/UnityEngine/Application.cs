// Stand-in for UnityEngine.Application, AsyncOperation, Screen, SystemInfo, Handheld and GUILayout (Unity engine): level loading
// at the end of the frame, the data folder, screen size and device id as plain state; movies and GUI draw nothing.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class Application {
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get; private set; }
		internal static void Reset(string dataPath) {
			var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			persistentDataPath = dataPath ?? Path.Combine(local == "" ? Path.GetTempPath() : local, "GamePlayer");
		}
		public static AsyncOperation LoadLevelAsync(string name) {
			Engine.level = name;
			return Engine.levelOp = new AsyncOperation();
		}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get; private set; }
		internal static void Reset(string id) {
			var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			deviceUniqueIdentifier = id ?? Convert.ToHexString(hash).ToLowerInvariant();
		}
	}

	public enum FullScreenMovieControlMode { CancelOnInput }
	public enum FullScreenMovieScalingMode { AspectFit }

	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}

	public sealed class GUILayoutOption {}

	// Immediate-mode GUI: OnGUI runs each frame, and a button is pressed in the frame after the host pressed its text.
	public static class GUILayout {
		internal static string pressed;
		public static bool Button(string text, params GUILayoutOption[] options) { return text == pressed; }
	}
}
