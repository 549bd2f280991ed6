// Stand-in for UnityEngine.Time (Unity engine): a simulated clock that advances a fixed step per frame, scaled by timeScale.
namespace UnityEngine {
	public static class Time {
		internal const float step = 1f / 30;
		internal static bool inFixed;
		public static float timeScale = 1;
		public static float fixedDeltaTime = .02f;
		/// <summary>
		/// Stays the frame clock in fixed steps, unlike Unity, which returns fixedTime during
		/// FixedUpdate.
		/// </summary>
		public static float time { get; private set; }
		public static float fixedTime { get; internal set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameCount == 0 ? 0 : step * timeScale; } }
		public static float unscaledDeltaTime { get { return frameCount == 0 ? 0 : step; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Reset() {
			time = fixedTime = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1;
			fixedDeltaTime = .02f;
		}
		internal static void Advance() {
			frameCount++;
			realtimeSinceStartup += step;
			time += step * timeScale;
		}
	}
}
