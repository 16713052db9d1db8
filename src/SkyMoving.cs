/*
 * Moves this object upward at a steady speed and keeps two sky pieces leapfrogging. Each time it
 * rises one sky height further, the current piece drops by two heights and the other piece takes
 * the next turn. Motion stops while the bonus is paused.
 */
using UnityEngine;


public class SkyMoving : MonoBehaviour
{
    public Transform target;

    public Transform[] skies;

    private Vector3 initV3;

    private Vector3 distance;

    public float speed = 0.50f;

    private float Height = 5f;

    private float newPositionY;

    public int id;

    // Use this for initialization
    void Start ()
    {
        initV3 = target.transform.position;

        // Height is the vertical gap between the two skies; skies at local y 0 and 5 give 5, so
        // the first swap comes once this object's local y passes its start plus 5.
        Height = Mathf.Abs(skies[0].localPosition.y - skies[1].localPosition.y);

        newPositionY = this.transform.localPosition.y + Height;
    }
	
	// Update is called once per frame
	void FixedUpdate ()
    {
        if (target == null)
        {
            return;
        }

        if (Bonus.IS_BONUS_PAUSED)
        {
            return;
        }

        UpdateAxisDirection();
        this.transform.Translate(distance, Space.World);
	}

    void UpdateAxisDirection()
    {
        distance = Vector3.up * Time.deltaTime* speed;

        var offset = (initV3.x - target.transform.position.x) * 0.01f;

        if (this.transform.localPosition.y > newPositionY)
        {
            newPositionY += Height;

            Vector3 PositionSky = skies[id].localPosition;

            PositionSky.y -= Height * 2f;

            skies[id].localPosition = PositionSky;

            Debug.Log(skies[id]);

            if (id == 0)
            {
                id = 1;
            }
            else
            {
                id = 0;
            }

        }
    }
}
