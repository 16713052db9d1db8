/*
 * Gives the sphere a high-friction, non-bouncy material until its first collision outside the
 * cthulhu layer. On that collision it freezes x and z position and rotation, restores the original
 * material, and removes this component.
 */
using UnityEngine;

public class ShogletAdded : MonoBehaviour {
    PhysicMaterial current;
    SphereCollider sc;

    void Awake() {
        sc = GetComponent<SphereCollider>();
        current = sc.material;

        PhysicMaterial p = new PhysicMaterial();
        p.dynamicFriction = 1f;
        p.staticFriction = 1f;
        p.frictionCombine = PhysicMaterialCombine.Multiply;
        p.bounceCombine = PhysicMaterialCombine.Multiply;
        p.bounciness = 0;
        sc.material = p;
    }

    void OnCollisionEnter(Collision col) {
        if (col.gameObject.layer != LayerMask.NameToLayer("cthulhu")) {
            rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            sc.material = current;

            Destroy(this);
        }
    }
}
