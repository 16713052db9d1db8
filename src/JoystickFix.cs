/*
 * Doubles the on-screen size of three joystick GUI textures on screens wider than 1024 pixels.
 * Awake finds the child objects by name, then waits one second before it checks the screen width
 * and scales them.
 */
using UnityEngine;

public class JoystickFix : MonoBehaviour
{
	private GUITexture JoystickBackground;

	private GUITexture JoystickTexture;

	private GUITexture JoystickTouchZone;

	private void Awake()
	{
		this.JoystickBackground = base.transform.Find("JoystickBackground").GetComponent<GUITexture>();
		this.JoystickTexture = base.transform.Find("JoystickTexture").GetComponent<GUITexture>();
		this.JoystickTouchZone = base.transform.Find("JoystickTouchZone").GetComponent<GUITexture>();
		// The check runs one second after Awake rather than at once.
		base.Invoke("OnInvokeEnd", 1f);
	}

	private void OnInvokeEnd()
	{
		Debug.Log("SCREEN  " + Screen.width + " " + Screen.height);
		// Only the width and height of each pixel inset grow, so x and y stay put and each element
		// extends from its original corner. For example, 64 by 64 becomes 128 by 128.
		if (Screen.width > 1024)
		{
			Rect pixelInset = this.JoystickBackground.pixelInset;
			pixelInset.width *= 2f;
			pixelInset.height *= 2f;
			this.JoystickBackground.pixelInset = pixelInset;
			pixelInset = this.JoystickTexture.pixelInset;
			pixelInset.width *= 2f;
			pixelInset.height *= 2f;
			this.JoystickTexture.pixelInset = pixelInset;
			pixelInset = this.JoystickTouchZone.pixelInset;
			pixelInset.width *= 2f;
			pixelInset.height *= 2f;
			this.JoystickTouchZone.pixelInset = pixelInset;
			Debug.Log("SIZE  " + this.JoystickTexture.pixelInset.width + " " + this.JoystickTexture.pixelInset.height);
		}
	}
}
