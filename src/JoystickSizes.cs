/*
 * Each frame, forces the width and height of the top and back GUITexture pixel insets to the
 * configured sizes while keeping their positions.
 */
using UnityEngine;

public class JoystickSizes : MonoBehaviour
{
	public Vector2 backSize;
	public Vector2 topSize;
	public GUITexture top;
	public GUITexture back;

	void Start () {
	
	}
	
	void Update () {
		if(top!=null)
		{
			Rect newSizeT = top.pixelInset;
			newSizeT.width = topSize.x;
			newSizeT.height = topSize.y;
			top.pixelInset = newSizeT;
		}
		if(back!=null)
		{
			Rect newSize = back.pixelInset;
			newSize.width = backSize.x;
			newSize.height = backSize.y;
			back.pixelInset = newSize;
		}
	}
}
