// Stand-in for the Unity engine's Transform (no engine on this machine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	/// <summary>
	/// The hierarchy node of a GameObject. World position is the parent's position plus the local
	/// position; rotation and scale are stored values (world rotation adds the parents' angles).
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 position
		{
			// Parent rotation and scale are ignored here, unlike Unity, where the local position
			// is rotated and scaled by the parent before it is added.
			get { return parentTransform == null ? localPos : parentTransform.position + localPos; }
			set { localPos = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Quaternion rotation
		{
			get {
				if (parentTransform == null)
					return localRot;
				// Unity multiplies the parent and local quaternions here instead of adding their
				// Euler angles.
				return Quaternion.Euler(parentTransform.rotation.euler + localRot.euler);
			}
			set {
				if (parentTransform == null)
					localRot = value;
				else
					localRot = Quaternion.Euler(value.euler - parentTransform.rotation.euler);
			}
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get {
				Transform t = this;
				while (t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public void SetParent (Transform parent)
		{
			SetParent(parent, true);
		}

		/// Moves this object (and its subtree) under a new parent, appended after its last child.
		public void SetParent (Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform)
				return;
			for (Transform p = parent; p != null; p = p.parentTransform)
				if (p == this) {
					Debug.LogError("Cannot make " + name + " a child of its own descendant");
					return;
				}
			GameObject go = gameObject;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			bool was = go.inScene && go.activeInHierarchy;

			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null) {
				parent.children.Add(this);
				if (parent.gameObject.isAsset && !go.isAsset)
					EngineHost.MakeAsset(go);
			}
			// Only position and rotation are restored here; Unity also changes the local scale so
			// that the world scale stays the same.
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
			}

			bool now = go.inScene && go.activeInHierarchy;
			if (!was && now)
				EngineHost.ActivateTree(go);
			else if (was && !now)
				EngineHost.DeactivateTree(go);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index)
		{
			return children[index];
		}

		/// Child by name, or by path "a/b/c" through direct children; inactive ones included.
		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.name == part) {
						next = child;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild (string name)
		{
			return Find(name);
		}

		public bool IsChildOf (Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				if (t == parent)
					return true;
			return false;
		}

		public void Translate (Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate (Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				position = position + rotation * translation;
		}

		public void Translate (float x, float y, float z)
		{
			Translate(new Vector3(x, y, z), Space.Self);
		}

		public void Translate (float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		/// Walks the children by index, as the engine does, so changes during the walk don't throw.
		public IEnumerator GetEnumerator ()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}
	}
}
