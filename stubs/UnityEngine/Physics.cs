// Stand-in for the Unity engine's physics types: Physics, colliders, Rigidbody, Collision, RaycastHit (no engine on this machine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine's physics types without simulating any motion. Raycast and OverlapSphere
	/// both walk the enabled colliders of active scene objects through Colliders. A ray is tested
	/// against each collider's axis-aligned bounds box and keeps the nearest entry. Rigidbody only
	/// records forces and applies instant velocity changes.
	/// </summary>
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = FreezePositionX | FreezePositionY | FreezePositionZ,
		FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ,
		FreezeAll = FreezePosition | FreezeRotation
	}

	public enum PhysicMaterialCombine
	{
		Average = 0,
		Multiply = 1,
		Minimum = 2,
		Maximum = 3
	}

	public class PhysicMaterial : Object
	{
		public float bounciness;
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public PhysicMaterialCombine frictionCombine = PhysicMaterialCombine.Average;
		public PhysicMaterialCombine bounceCombine = PhysicMaterialCombine.Average;

		public PhysicMaterial ()
		{
		}

		public PhysicMaterial (string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// Physics is not simulated. Queries see the enabled colliders of active scene objects; a ray
	/// hits a collider's bounds box, and not a collider that it starts inside.
	/// </summary>
	public static class Physics
	{
		/// Every layer but "Ignore Raycast".
		const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast (Vector3 origin, Vector3 direction)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		/// The nearest bounds box that the ray enters within the distance, on the mask's layers.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			bool found = false;
			foreach (Collider col in Colliders(layerMask)) {
				Bounds b = col.bounds;
				float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++) {
					if (d[i] == 0f) {
						if (o[i] < lo[i] || o[i] > hi[i])
							exit = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
					if (Math.Min(t1, t2) > enter) {
						enter = Math.Min(t1, t2);
						axis = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (axis < 0 || enter < 0f || enter > exit || enter > distance || (found && enter >= hitInfo.distance))
					continue;
				float[] n = new float[3];
				n[axis] = d[axis] > 0f ? -1f : 1f;
				hitInfo = new RaycastHit { point = origin + dir * enter, normal = new Vector3(n[0], n[1], n[2]), distance = enter, collider = col };
				found = true;
			}
			return found;
		}

		/// Enabled colliders on active scene objects whose position lies within the radius.
		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, -1);
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider col in Colliders(layerMask)) {
				// Only the collider's object position is measured. A large collider whose centre
				// lies outside the radius is missed, although Unity counts any overlap of the
				// collider volume.
				if (Vector3.Distance(col.transform.position, position) <= radius)
					found.Add(col);
			}
			return found.ToArray();
		}

		static IEnumerable<Collider> Colliders (int layerMask)
		{
			foreach (GameObject go in EngineHost.sceneObjects) {
				if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col != null && !col.destroyed && col.enabled)
						yield return col;
				}
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		/// <summary>
		/// Looks only on the collider's own object. Unity gives the collider's attached Rigidbody,
		/// which may sit on a parent object.
		/// </summary>
		public Rigidbody rigidbody { get { return collider == null ? null : collider.GetComponent<Rigidbody>(); } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	/// What a collision message receives: the other object's parts (see EngineHost.MakeCollision).
	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		public PhysicMaterial sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		/// <summary>
		/// Finds a Rigidbody only on the same object, whereas Unity also finds one on a parent
		/// object.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

		/// World box of the collider: its centre at the object's position, scaled by the local scale.
		public Bounds bounds
		{
			get {
				// Uses the local scale and ignores rotation and any parent scaling. Unity's bounds
				// is the world-space box around the rotated, world-scaled collider.
				Vector3 s = transform.localScale;
				Vector3 scale = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(LocalCenter, scale), Vector3.Scale(LocalSize, scale));
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// The axis of the capsule: 0 = X, 1 = Y, 2 = Z.
		public int direction = 1;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get {
				float d = radius * 2f;
				float h = Math.Max(height, d);
				return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
			}
		}
	}

	/// <summary>
	/// Has no mesh size, so its bounds is a zero-size box at the object's position, while Unity's
	/// bounds encloses the mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public bool convex;
	}

	/// <summary>
	/// Not simulated: forces are recorded (addedForces, addedForceModes, addedForceSum) and
	/// Impulse/VelocityChange forces change the velocity at once (frozen axes excepted).
	/// </summary>
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public readonly List<Vector3> addedForces = new List<Vector3>();
		public readonly List<ForceMode> addedForceModes = new List<ForceMode>();
		public Vector3 addedForceSum;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce (Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce (float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddForce (Vector3 force, ForceMode mode)
		{
			addedForces.Add(force);
			addedForceModes.Add(mode);
			addedForceSum += force;
			Vector3 change;
			if (mode == ForceMode.Impulse)
				change = force / mass;
			else if (mode == ForceMode.VelocityChange)
				change = force;
			else
				return;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				change.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
				change.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				change.z = 0f;
			velocity += change;
		}

		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
		}

		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
		}

		/// A push away from the explosion (moved down by upwardsModifier), fading linearly to zero at
		/// the radius; nothing beyond it.
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 away = transform.position - from;
			float dist = away.magnitude;
			if (explosionRadius > 0f && Vector3.Distance(transform.position, explosionPosition) > explosionRadius)
				return;
			float falloff = explosionRadius > 0f ? 1f - Mathf.Clamp01(dist / explosionRadius) : 1f;
			Vector3 dir = dist > 1E-05f ? away / dist : Vector3.up;
			AddForce(dir * (explosionForce * falloff), mode);
		}
	}
}
