using System.Runtime.CompilerServices;
using UnityEngine;

public class Dragguer : MonoBehaviour
{
    public Dragguer()
    {
    }

    private void Start()
    {
    }
}
