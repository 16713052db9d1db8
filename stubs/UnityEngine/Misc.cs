// Stand-in for the Unity engine's small helpers: Debug, Gizmos, Random, LayerMask, NavMeshAgent and the script attributes (no engine on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// The engine console: messages go to standard output.
	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void Log (object message, Object context) { Log(message); }
		public static void LogWarning (object message) { Log(message); }
		public static void LogWarning (object message, Object context) { Log(message); }
		public static void LogError (object message) { Log(message); }
		public static void LogError (object message, Object context) { Log(message); }
		public static void LogException (Exception exception) { Log(exception); }

		// Gizmo lines are only drawn in the editor's scene view.
		public static void DrawRay (Vector3 start, Vector3 dir) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine (Vector3 start, Vector3 end) { }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	/// Editor scene-view drawing: the colour is kept, nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawWireCube (Vector3 center, Vector3 size) { }
		public static void DrawCube (Vector3 center, Vector3 size) { }
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}

	/// One shared generator, reseeded by EngineHost.Seed.
	public static class Random
	{
		internal static System.Random generator = new System.Random();

		/// Integer in [min, max) (min when max is not above it).
		public static int Range (int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}

		/// Float in [min, max], both ends included.
		public static float Range (float min, float max)
		{
			return min + (max - min) * value;
		}

		/// Float in [0, 1], both ends included.
		public static float value
		{
			get { return generator.Next(0, 16777217) / 16777216f; }
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "cthulhu", 8 }, { "floor", 9 }, { "building", 10 }, { "stars", 11 }, { "Migo", 12 },
			{ "ElderGuard", 13 }, { "boss", 14 }
		};

		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		public static implicit operator int (LayerMask mask) { return mask.mask; }

		public static implicit operator LayerMask (int intVal)
		{
			LayerMask m = new LayerMask();
			m.mask = intVal;
			return m;
		}

		/// The layer's number from the project's layer table; -1 for an unknown name.
		public static int NameToLayer (string layerName)
		{
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		public static string LayerToName (int layer)
		{
			foreach (KeyValuePair<string, int> kv in layers)
				if (kv.Value == layer)
					return kv.Key;
			return "";
		}

		public static int GetMask (params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer >= 0)
					m |= 1 << layer;
			}
			return m;
		}
	}

	/// No navigation mesh here: the agent only keeps its settings.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8f;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
		public AddComponentMenu (string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent (Type requiredComponent) { }
		public RequireComponent (Type requiredComponent, Type requiredComponent2) { }
		public RequireComponent (Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute (float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu (string itemName) { }
	}
}
