// Stand-in for the Unity engine's Time (no engine on this machine).
using System;

namespace UnityEngine
{
	/// The engine clock, advanced by EngineHost.Step.
	public static class Time
	{
		internal static double now;
		static double unscaledNow;
		static float scale = 1f;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get { return (float)unscaledNow; } }
		/// <summary>
		/// Advances only by the seconds given to BeginFrame, like unscaledTime, and not with the
		/// wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void BeginFrame (float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			deltaTime = seconds * scale;
			unscaledNow += seconds;
			now += deltaTime;
		}

		internal static void ResetClock ()
		{
			now = 0;
			unscaledNow = 0;
			scale = 1f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
		}
	}
}
