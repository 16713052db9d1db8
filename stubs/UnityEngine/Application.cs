// Stand-in for the Unity engine's Application, AsyncOperation and WWW (no engine on this machine).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	/// <summary>
	/// Scene loading only records what was asked (EngineHost.SceneRequests); no scene files exist,
	/// the host builds a scene's objects itself.
	/// </summary>
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isPlaying { get { return true; } }

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
		}

		public static void LoadLevel (string name)
		{
			Request(name);
			Activate(name);
		}

		public static AsyncOperation LoadLevelAsync (string levelName)
		{
			Request(levelName);
			AsyncOperation op = new AsyncOperation(levelName);
			EngineHost.loads.Add(op);
			return op;
		}

		public static void Quit ()
		{
			EngineHost.QuitRequested = true;
		}

		static void Request (string name)
		{
			EngineHost.RequestedScene = name;
			EngineHost.SceneRequests.Add(name);
		}

		internal static void Activate (string name)
		{
			EngineHost.ActiveScene = name;
			loadedLevelName = name;
		}
	}

	/// <summary>
	/// A scene load in progress: progress grows each frame up to 0.9 and waits there while
	/// allowSceneActivation is false; the frame after it is allowed, the scene is activated.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		const float ProgressPerFrame = 0.3f;
		const float HeldProgress = 0.9f;

		readonly string scene;

		internal AsyncOperation (string scene)
		{
			this.scene = scene;
			allowSceneActivation = true;
		}

		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public bool allowSceneActivation { get; set; }
		public int priority { get; set; }

		internal void FrameStep ()
		{
			if (isDone)
				return;
			if (progress >= HeldProgress) {
				if (allowSceneActivation) {
					progress = 1f;
					isDone = true;
					Application.Activate(scene);
				}
			}
			else
				progress = Mathf.Min(HeldProgress, progress + ProgressPerFrame);
		}
	}

	/// No network in the stand-in: every request is done at once and fails.
	public class WWW : System.IDisposable
	{
		public WWW (string url)
		{
			this.url = url;
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return "network unavailable in the engine stand-in"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }

		public void Dispose ()
		{
		}
	}
}
