// Stand-in for the Unity engine's Input, KeyCode, Screen, GUI and Handheld (no engine on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Input as the host sets it (EngineHost.SetKey, SetMouse, MouseDown/MouseUp). "Down" and "up"
	/// events last until the end of the next frame step.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsHeld = new HashSet<int>();
		static readonly HashSet<int> buttonsPressed = new HashSet<int>();
		static readonly HashSet<int> buttonsReleased = new HashSet<int>();

		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Always 0 in this stub; Unity counts the touches on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }

		/// <summary>
		/// Mouse0 to Mouse2 only reflect SetKey, not SetMouse; Unity's GetKey reports the mouse
		/// buttons under those codes.
		/// </summary>
		public static bool GetKey (KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown (KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp (KeyCode key) { return released.Contains(key); }
		public static bool GetMouseButton (int button) { return buttonsHeld.Contains(button); }
		public static bool GetMouseButtonDown (int button) { return buttonsPressed.Contains(button); }
		public static bool GetMouseButtonUp (int button) { return buttonsReleased.Contains(button); }

		public static bool anyKey { get { return held.Count > 0 || buttonsHeld.Count > 0; } }
		public static bool anyKeyDown { get { return pressed.Count > 0 || buttonsPressed.Count > 0; } }

		internal static void SetKey (KeyCode key, bool down)
		{
			if (down && held.Add(key))
				pressed.Add(key);
			else if (!down && held.Remove(key))
				released.Add(key);
		}

		internal static void SetMouse (int button, bool down)
		{
			if (down) {
				buttonsHeld.Add(button);
				buttonsPressed.Add(button);
			}
			else {
				buttonsHeld.Remove(button);
				buttonsReleased.Add(button);
			}
		}

		internal static void EndFrame ()
		{
			pressed.Clear();
			released.Clear();
			buttonsPressed.Clear();
			buttonsReleased.Clear();
		}

		internal static void ResetState ()
		{
			EndFrame();
			held.Clear();
			buttonsHeld.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106,
		K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116,
		U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public static class Screen
	{
		/// <summary>
		/// Start at 1024 by 768 unless the host sets them; Unity reports the real window size.
		/// </summary>
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
	}

	/// Immediate-mode GUI: nothing is drawn; a button reports the click the host made on its label.
	public static class GUI
	{
		internal static readonly List<string> pressed = new List<string>();

		public static bool Button (Rect position, string text)
		{
			return pressed.Remove(text);
		}

		/// <summary>
		/// Returns the text unchanged; Unity's returns what the user typed into it.
		/// </summary>
		public static string TextField (Rect position, string text)
		{
			return text;
		}

		public static void Label (Rect position, string text)
		{
		}
	}

	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3
	}

	public static class Handheld
	{
		/// No video player here: the movie is recorded in EngineHost.MoviesPlayed.
		public static bool PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			EngineHost.MoviesPlayed.Add(path);
			return true;
		}

		public static bool PlayFullScreenMovie (string path)
		{
			return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);
		}
	}
}
