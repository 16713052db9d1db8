/*
 * Once this object touches a FirstFloor-tagged object or one named CubeBomb, it locks rotation,
 * loses its Rigidbody if it carries a CubeBomb, and removes this script.
 */
using UnityEngine;

public class OnCollisionEvent : MonoBehaviour {

	void OnCollisionEnter (Collision collision) {

        if (collision.gameObject.CompareTag("FirstFloor") || collision.gameObject.name== "CubeBomb")
        {
            this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

            if (this.transform.GetComponent<CubeBomb>() != null)
            {
                GameObject.Destroy(this.rigidbody);
            }

            GameObject.Destroy(this);
        }
		
    }

	
}
