/*
 * Logs a fixed debug message when the object's collider is clicked; Start is empty.
 */
using UnityEngine;

public class NotPassedPlatform : MonoBehaviour
{
    private void Start()
    {

    }

    private void OnMouseDown()
    {
        Debug.Log("LALALALALA");
    }
}
