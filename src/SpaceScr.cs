/*
 * Copies the assigned parent transform's world position onto this object every frame, so this
 * object follows that transform.
 */
using UnityEngine;

public class SpaceScr : MonoBehaviour
{
    public UISprite back;

    private float RIGHT;

    private float TOP;

    private float LEFT;

    private float BOTTOM;

    private Vector3 myPosIni;

    private Vector3 parentPosIni;

    public Transform parent;

    public SpaceScr()
    {
        this.TOP = -452.8f;
        this.LEFT = 649f;
        this.BOTTOM = 899.15f;
    }

    private void Start()
    {
        // Start reads parent.position, so parent must be assigned before the scene runs or this
        // line throws.
        this.myPosIni = base.transform.position;
        this.parentPosIni = this.parent.position;
    }

    private void Update()
    {
        base.transform.position = this.parent.position;
    }
}
