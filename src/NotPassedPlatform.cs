using System.Runtime.CompilerServices;
using UnityEngine;

public class NotPassedPlatform : MonoBehaviour
{
    public NotPassedPlatform()
    {
    }

    private void Start()
    {

    }

    private void OnMouseDown()
    {
        Debug.Log("LALALALALA");
    }
}
