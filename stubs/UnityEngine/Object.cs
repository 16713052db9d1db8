// Stand-in for the Unity engine's Object base class (no engine on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
	/// </summary>
	public class Object
	{
		static int lastInstanceId;

		int instanceId;
		string objectName = "";
		internal bool destroyed;

		public Object ()
		{
			instanceId = ++lastInstanceId;
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value ?? ""; }
		}

		public int GetInstanceID ()
		{
			return instanceId;
		}

		public override string ToString ()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals (object other)
		{
			Object o = other as Object;
			if (o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode ()
		{
			return instanceId;
		}

		static bool IsDead (Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator == (Object x, Object y)
		{
			if ((object)y == null)
				return IsDead(x);
			if ((object)x == null)
				return IsDead(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator != (Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool (Object exists)
		{
			return !IsDead(exists);
		}

		/// Plain copy of an object that is neither a GameObject nor a Component (materials, clips ...).
		internal Object ShallowCopy ()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++lastInstanceId;
			copy.destroyed = false;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		public static void Destroy (Object obj)
		{
			Destroy(obj, 0f);
		}

		/// The object goes at the end of the current frame, or after t seconds of game time.
		public static void Destroy (Object obj, float t)
		{
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate (Object obj)
		{
			EngineHost.DestroyNow(obj);
		}

		public static void DestroyObject (Object obj)
		{
			Destroy(obj, 0f);
		}

		/// Scenes are never unloaded in the stand-in, so every object already survives a load.
		public static void DontDestroyOnLoad (Object target)
		{
		}

		public static Object Instantiate (Object original)
		{
			return EngineHost.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone(original, true, position, rotation);
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// Active scene objects only (no assets, no inactive objects), as the engine.
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.sceneObjects) {
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
				result[i] = (T)found[i];
			return result;
		}
	}
}
