// Stand-in for the Unity engine's Component and Behaviour (no engine on this machine).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Takes its owner from the host while being constructed and passes name, tag, lookups and
	/// messages to it; with no owner the name falls back to the component's own, while in Unity a
	/// component's name is always its GameObject's.
	/// </summary>
	public class Component : Object
	{
		readonly GameObject owner;

		public Component ()
		{
			// AddComponent sets the owner before running the constructor, so it is known there.
			owner = EngineHost.constructingOwner;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set {
				if (owner == null)
					base.name = value;
				else
					owner.name = value;
			}
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag (string tag)
		{
			return owner.CompareTag(tag);
		}

		public Component GetComponent (Type type) { return owner.GetComponent(type); }
		public T GetComponent<T> () { return owner.GetComponent<T>(); }
		public Component[] GetComponents (Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T> () { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren (Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T> () { return owner.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T> () { return owner.GetComponentInParent<T>(); }

		// Unity 4 shortcuts to the usual components.
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.audio; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public Camera camera { get { return owner.camera; } }

		/// <summary>
		/// A method that no script has is skipped without a word in this stub, while Unity's
		/// default RequireReceiver option logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null)
		{
			owner.SendMessage(methodName, value);
		}

		public void BroadcastMessage (string methodName, object value = null)
		{
			owner.BroadcastMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// Disabling a script stops its Update calls and sends OnDisable; enabling sends OnEnable.
		public bool enabled
		{
			get { return isEnabled; }
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null)
					return;
				if (value)
					EngineHost.EnableScript(mb);
				else
					EngineHost.DisableScript(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}
}
