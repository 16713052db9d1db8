/*
 * Launches the body on the cthulhu layer upward when it enters this trigger, then plays the bounce
 * sound at the pad.
 */
using UnityEngine;

public class Bouncy : MonoBehaviour {

    void Start()
    {
    }

    //fires when the trigger is hit
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer == LayerMask.NameToLayer("cthulhu"))
        {
            Vector3 force = Vector3.zero;
            LevelData.Cthulu.gameObject.rigidbody.velocity = Vector3.zero;
            LevelData.Cthulu.gameObject.rigidbody.drag = 10;
            // Scaling the force by mass makes the resulting acceleration independent of how heavy
            // the body is.
            force.y = 5000f * LevelData.Cthulu.gameObject.rigidbody.mass;
            LevelData.Cthulu.gameObject.rigidbody.AddForce(force);

            Audio.GetInstance().audioManager.Play("sfx_shoggoth_bouncy_pad", transform);
         
        }
        


    }
}
