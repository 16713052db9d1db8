/*
 * Empty MonoBehaviour whose Start does nothing, so attaching it adds no behaviour.
 */
using UnityEngine;

public class Dragguer : MonoBehaviour
{
    private void Start()
    {
    }
}
