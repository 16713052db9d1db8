// Stand-in for the Unity engine's GameObject (no engine on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Registers itself in the host's scene unless built as an asset, and keeps no tag list: any
	/// tag string is stored and matched as given, while Unity throws when a tag that is not defined
	/// is set and logs an error when one is compared.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		/// True for prefab assets (registered by the host) and everything parented under them.
		internal bool isAsset;
		internal bool activeFlag = true;
		Transform ownTransform;
		string tagName = "Untagged";

		public int layer;

		public GameObject () : this("New Game Object", false)
		{
		}

		public GameObject (string name) : this(name, false)
		{
		}

		public GameObject (string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject (string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = (Transform)EngineHost.Construct(typeof(Transform), this);
			this.components.Add(ownTransform);
			if (!asset)
				EngineHost.sceneObjects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return tagName; }
			set { tagName = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag (string tag)
		{
			return tagName == tag;
		}

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get {
				if (!activeFlag)
					return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// Part of the running scene (not an asset, not destroyed).
		internal bool inScene { get { return !isAsset && !destroyed; } }

		public void SetActive (bool value)
		{
			if (activeFlag == value || destroyed)
				return;
			bool was = inScene && activeInHierarchy;
			activeFlag = value;
			bool now = inScene && activeInHierarchy;
			if (!was && now)
				EngineHost.ActivateTree(this);
			else if (was && !now)
				EngineHost.DeactivateTree(this);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform)) {
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			Component c = EngineHost.Construct(componentType, this);
			components.Add(c);
			if (isAsset)
				return c;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				EngineHost.scripts.Add(mb);
				if (activeInHierarchy)
					EngineHost.Awaken(mb);
			}
			return c;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents (Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponents<T> ()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren (Type type)
		{
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in ownTransform.children) {
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T> ()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found);
			return Cast<T>(found.ToArray());
		}

		void CollectInChildren (Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in ownTransform.children)
				child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		public T GetComponentInParent<T> ()
		{
			// Every object up the chain is checked here, inactive ones too, while Unity's
			// GetComponentInParent without includeInactive returns only components on active
			// GameObjects.
			for (Transform t = ownTransform; t != null; t = t.parent) {
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		static T[] Cast<T> (Component[] found)
		{
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
				result[i] = (T)(object)found[i];
			return result;
		}

		// Unity 4 shortcuts to the usual components.
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// Calls the named method on every script of this object (disabled ones too, as the engine).
		public void SendMessage (string methodName, object value = null)
		{
			// A method that no script has is skipped without a word, while Unity's default
			// RequireReceiver option logs an error.
			EngineHost.Deliver(this, methodName, value, false);
		}

		/// Calls the named method on every script of this object and of its descendants.
		public void BroadcastMessage (string methodName, object value = null)
		{
			foreach (Component c in GetComponentsInChildren<MonoBehaviour>(true))
				if (c.gameObject.activeInHierarchy)
					EngineHost.CallMessage((MonoBehaviour)c, methodName, value);
		}

		/// Active scene object by name, or by path "a/b/c" ("/a/b" anchors a at the root).
		public static GameObject Find (string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in EngineHost.sceneObjects)
					if (!go.destroyed && go.name == name && go.activeInHierarchy)
						return go;
				return null;
			}
			bool rootOnly = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in EngineHost.sceneObjects) {
				if (go.destroyed || go.name != first || (rootOnly && go.transform.parent != null))
					continue;
				Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag (string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws a UnityException.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineHost.sceneObjects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}
	}
}
