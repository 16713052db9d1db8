// Stand-in for the Unity engine's player loop: the host that owns the scene and drives the scripts (no engine on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// The engine's own loop. The host (a start example or a test) builds scene objects, then steps
	/// frames: Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, OnGUI, async
	/// loads, then the pending destroys.
	/// </summary>
	public static class EngineHost
	{
		internal const double TimeEpsilon = 1e-5;

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		[ThreadStatic] internal static GameObject constructingOwner;
		static bool resetting;

		internal sealed class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public float rate;
		}

		struct PendingDestroy
		{
			public Object obj;
			public double due;
		}

		/// When true, exceptions thrown by scripts propagate to the caller instead of being printed.
		public static bool ThrowScriptExceptions { get; set; }

		public static string RequestedScene { get; internal set; }
		public static List<string> SceneRequests { get; } = new List<string>();
		public static string ActiveScene { get; internal set; }
		public static List<string> MoviesPlayed { get; } = new List<string>();
		public static bool QuitRequested { get; internal set; }

		// ---------------------------------------------------------------- host entry points

		/// Empties the scene and every engine state; PlayerPrefs are read again from their file.
		public static void Reset ()
		{
			resetting = true;
			try {
				foreach (GameObject go in sceneObjects.ToArray())
					foreach (Component c in go.components.ToArray()) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && !mb.destroyed)
							CallMessage(mb, "OnDestroy", null);
					}
			}
			finally {
				resetting = false;
			}
			foreach (GameObject go in sceneObjects) {
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			sceneObjects.Clear();
			scripts.Clear();
			prefabs.Clear();
			invokes.Clear();
			coroutines.Clear();
			loads.Clear();
			pendingDestroys.Clear();
			Time.ResetClock();
			Input.ResetState();
			GUI.pressed.Clear();
			Screen.width = 1024;
			Screen.height = 768;
			RequestedScene = null;
			ActiveScene = null;
			SceneRequests.Clear();
			MoviesPlayed.Clear();
			QuitRequested = false;
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.Android;
			AudioListener.volume = 1f;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Resources.ClearCache();
			PlayerPrefs.Unload();
		}

		/// One frame of the given length (real seconds; game time advances by it times timeScale).
		public static void Step (float seconds = 0.02f)
		{
			Time.BeginFrame(seconds);

			MonoBehaviour[] frame = scripts.ToArray();
			foreach (MonoBehaviour mb in frame)
				if (mb.live && !mb.destroyed && !mb.started) {
					mb.started = true;
					CallMessage(mb, "Start", null);
				}

			RunPhase("FixedUpdate");
			RunPhase("Update");
			RunInvokes();
			RunCoroutines();
			RunPhase("LateUpdate");
			RunPhase("OnGUI");

			foreach (AsyncOperation op in loads.ToArray())
				op.FrameStep();
			loads.RemoveAll(op => op.isDone);

			RunPendingDestroys();
			scripts.RemoveAll(mb => mb.destroyed);
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
		}

		/// Steps frames until that much real (unscaled) time has passed.
		public static void Run (float seconds, float frame = 0.02f)
		{
			double elapsed = 0;
			while (elapsed + TimeEpsilon < seconds) {
				float dt = (float)Math.Min(frame, seconds - elapsed);
				Step(dt);
				elapsed += dt;
			}
		}

		/// Calls the named method on every enabled script of the target, with the argument if the
		/// method takes one (as the UI library and the physics engine do). Missing methods are ignored.
		public static void Send (GameObject target, string message, object arg = null)
		{
			Deliver(target, message, arg, true);
		}

		public static Collision MakeCollision (GameObject other)
		{
			Collision c = new Collision();
			c.gameObject = other;
			c.transform = other.transform;
			c.collider = other.GetComponent<Collider>();
			c.rigidbody = other.GetComponent<Rigidbody>();
			return c;
		}

		/// Takes the object (and its children) out of the scene as an asset that Resources.Load(name) returns.
		public static GameObject RegisterPrefab (string name, GameObject prefab)
		{
			MakeAsset(prefab);
			prefabs[name] = prefab;
			return prefab;
		}

		/// A new empty asset GameObject registered under that name.
		public static GameObject NewPrefab (string name)
		{
			GameObject go = new GameObject(name, true);
			prefabs[name] = go;
			return go;
		}

		public static void SetKey (KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMouse (Vector3 position) { Input.mousePosition = position; }
		public static void MouseUp (int button) { Input.SetMouse(button, false); }
		public static void MouseDown (int button) { Input.SetMouse(button, true); }

		public static void SetScreen (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// The next GUI.Button drawn with this label reports a click.
		public static void PressButton (string label)
		{
			GUI.pressed.Add(label);
		}

		public static void SetAnimatorState (Animator animator, string stateName)
		{
			animator.stateName = stateName ?? "";
		}

		public static void Seed (int seed)
		{
			Random.generator = new System.Random(seed);
		}

		public static void SetPlatform (RuntimePlatform p)
		{
			Application.platform = p;
		}

		// ---------------------------------------------------------------- frame phases

		static void RunPhase (string message)
		{
			foreach (MonoBehaviour mb in scripts.ToArray())
				if (mb.live && mb.started && !mb.destroyed)
					CallMessage(mb, message, null);
		}

		internal static void AddInvoke (MonoBehaviour target, string method, float time, float rate)
		{
			Invocation inv = new Invocation();
			inv.target = target;
			inv.method = method;
			inv.due = Time.now + time;
			inv.rate = rate;
			invokes.Add(inv);
		}

		/// Timers fire by game time; they skip destroyed scripts but keep going on inactive ones, as the engine.
		static void RunInvokes ()
		{
			foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray()) {
				while (invokes.Contains(inv) && inv.due <= Time.now + TimeEpsilon) {
					if (inv.target.destroyed || inv.target.gameObject.isAsset) {
						invokes.Remove(inv);
						break;
					}
					if (inv.rate < 0f)
						invokes.Remove(inv);
					else
						inv.due = inv.rate > 0f ? inv.due + inv.rate : Time.now + TimeEpsilon * 2;
					MethodInfo m = FindMethod(inv.target.GetType(), inv.method, false);
					if (m == null || m.GetParameters().Length != 0)
						Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
					else
						Call(inv.target, m, null);
				}
			}
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.gameObject.inScene || !c.owner.gameObject.activeInHierarchy) {
					c.done = true;
					continue;
				}
				if (c.Ready)
					c.Advance();
			}
		}

		internal static void ScheduleDestroy (Object obj, float t)
		{
			if ((object)obj == null)
				return;
			PendingDestroy p = new PendingDestroy();
			p.obj = obj;
			p.due = Time.now + t;
			pendingDestroys.Add(p);
		}

		static void RunPendingDestroys ()
		{
			for (int round = 0; round < 100; round++) {
				List<PendingDestroy> due = pendingDestroys.FindAll(p => p.due <= Time.now + TimeEpsilon);
				if (due.Count == 0)
					return;
				pendingDestroys.RemoveAll(p => p.due <= Time.now + TimeEpsilon);
				foreach (PendingDestroy p in due)
					DestroyNow(p.obj);
			}
		}

		// ---------------------------------------------------------------- object life

		/// Runs a component's constructor with its owner already known (so gameObject works there).
		internal static Component Construct (Type type, GameObject owner)
		{
			GameObject previous = constructingOwner;
			constructingOwner = owner;
			try {
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			finally {
				constructingOwner = previous;
			}
		}

		/// Awake once ever, then OnEnable if enabled.
		internal static void Awaken (MonoBehaviour mb)
		{
			if (!mb.awoken) {
				mb.awoken = true;
				CallMessage(mb, "Awake", null);
			}
			EnableScript(mb);
		}

		internal static void EnableScript (MonoBehaviour mb)
		{
			GameObject go = mb.gameObject;
			if (mb.live || !mb.awoken || mb.destroyed || !mb.enabled || !go.inScene || !go.activeInHierarchy)
				return;
			mb.live = true;
			CallMessage(mb, "OnEnable", null);
		}

		internal static void DisableScript (MonoBehaviour mb)
		{
			if (!mb.live)
				return;
			mb.live = false;
			CallMessage(mb, "OnDisable", null);
		}

		/// The object just became active in the hierarchy: Awake/OnEnable down its active subtree.
		internal static void ActivateTree (GameObject go)
		{
			if (!go.activeFlag || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray()) {
				if (!go.activeInHierarchy || !go.inScene)
					return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed)
					Awaken(mb);
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.parent == go.transform)
					ActivateTree(child.gameObject);
		}

		/// The object just became inactive in the hierarchy: OnDisable down its subtree, coroutines stop.
		internal static void DeactivateTree (GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					DisableScript(mb);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				DeactivateTree(child.gameObject);
		}

		static void CollectTree (GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
				CollectTree(child.gameObject, into);
		}

		/// Turns a scene object and its children into assets: out of the scene, no more lifecycle.
		internal static void MakeAsset (GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree) {
				go.isAsset = true;
				sceneObjects.Remove(go);
				foreach (Component c in go.components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null)
						continue;
					scripts.Remove(mb);
					Detach(mb);
				}
			}
		}

		internal static void DestroyNow (Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
				DestroyGameObject(go);
			else if (comp != null)
				DestroyComponent(comp);
			else
				obj.destroyed = true;
		}

		static void DestroyGameObject (GameObject root)
		{
			if (root.isAsset) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + root.name);
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour)
						DisableScript((MonoBehaviour)c);
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken)
						CallMessage(mb, "OnDestroy", null);
				}
			Transform parent = root.transform.parent;
			if (parent != null)
				parent.children.Remove(root.transform);
			foreach (GameObject go in tree) {
				go.destroyed = true;
				sceneObjects.Remove(go);
				foreach (Component c in go.components)
					Forget(c);
			}
		}

		static void DestroyComponent (Component c)
		{
			if (c is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			if (c.gameObject.isAsset) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + c.name);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				DisableScript(mb);
				if (mb.awoken)
					CallMessage(mb, "OnDestroy", null);
			}
			c.gameObject.components.Remove(c);
			Forget(c);
		}

		static void Forget (Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour)
				Detach((MonoBehaviour)c);
		}

		/// The script gets no more calls: not live, no coroutines, no timers.
		static void Detach (MonoBehaviour mb)
		{
			mb.live = false;
			mb.StopAllCoroutines();
			invokes.RemoveAll(i => i.target == mb);
		}

		// ---------------------------------------------------------------- Instantiate

		/// Copies an object. A GameObject (or a component's GameObject) is copied with its
		/// components and children; references into the copied hierarchy point at the copies.
		internal static Object Clone (Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
				return original.ShallowCopy();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			GameObject copy = CopyTree(source, null, map, originals);
			foreach (Component c in originals)
				CopyFields(c, (Component)map[c], map);

			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = placed ? position : source.transform.position;
			copy.transform.localRotation = placed ? rotation : source.transform.rotation;

			List<GameObject> tree = new List<GameObject>();
			CollectTree(copy, tree);
			foreach (GameObject go in tree) {
				go.isAsset = false;
				sceneObjects.Add(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						scripts.Add((MonoBehaviour)c);
			}
			if (copy.activeFlag)
				ActivateTree(copy);
			return map[original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> originals)
		{
			GameObject go = new GameObject(source.name, true);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeFlag = source.activeFlag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null) {
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed)
					continue;
				Component made = Construct(c.GetType(), go);
				go.components.Add(made);
				map[c] = made;
				originals.Add(c);
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map, originals);
			return go;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Delegates would still call into the original; the engine does not copy them either.
					if (typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
			Behaviour b = from as Behaviour;
			if (b != null)
				((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				if (array.Rank == 1)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(value.GetType(), value);
			return value;
		}

		// ---------------------------------------------------------------- messages

		internal static void Deliver (GameObject target, string message, object arg, bool enabledOnly)
		{
			if (target == null)
				return;
			foreach (Component c in target.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || (enabledOnly && !mb.enabled))
					continue;
				CallMessage(mb, message, arg);
			}
		}

		/// Calls a script method by name (private or public, base classes included), ignoring a missing one.
		internal static void CallMessage (MonoBehaviour target, string message, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), message, arg != null);
			if (m == null)
				return;
			object[] args = null;
			if (m.GetParameters().Length == 1) {
				Type wanted = m.GetParameters()[0].ParameterType;
				object value = arg;
				if (value == null && wanted.IsValueType)
					value = Activator.CreateInstance(wanted);
				if (value != null && !wanted.IsInstanceOfType(value)) {
					ReportScriptException(new ArgumentException("Failed to call function " + message + " of class " + target.GetType().Name
						+ ": calling function " + message + " with wrong parameter type " + value.GetType().Name));
					return;
				}
				args = new object[] { value };
			}
			Call(target, m, args);
		}

		/// The method of that name (0 or 1 parameter); with a parameter if one is wanted and exists, else without.
		internal static MethodInfo FindMethod (Type type, string name, bool withArg)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!methodCache.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo[]>();
				methodCache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found)) {
				// found[0]: without parameter, found[1]: with one; the most derived declaration wins.
				found = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						int count = m.GetParameters().Length;
						if (m.Name == name && !m.IsGenericMethodDefinition && count <= 1 && found[count] == null)
							found[count] = m;
					}
				byName[name] = found;
			}
			MethodInfo preferred = found[withArg ? 1 : 0];
			return preferred ?? found[withArg ? 0 : 1];
		}

		static void Call (MonoBehaviour target, MethodInfo m, object[] args)
		{
			try {
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e) {
				ReportScriptException(e.InnerException);
			}
		}

		/// As the engine's console: the fault is printed and the frame goes on, unless the host asked
		/// for script exceptions to propagate.
		internal static void ReportScriptException (Exception e)
		{
			if (ThrowScriptExceptions && !resetting)
				ExceptionDispatchInfo.Capture(e).Throw();
			Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}
	}
}
