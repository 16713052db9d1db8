// Stand-in for the UMJ touch joystick plugin (no touch screen on this machine); the host sets its fields.
using UnityEngine;

public class UMJDemo_Joystick : MonoBehaviour
{
	/// <summary>Where the stick is now, in screen pixels.</summary>
	public Vector2 JSK_CurrentPosition;
	/// <summary>Where the stick rests, in screen pixels.</summary>
	public Vector2 JSK_DefaultPosition;
	/// <summary>Offset of the stick from its rest position.</summary>
	public Vector2 JSK_Direction;
	/// <summary>How hard the stick is pushed.</summary>
	public float JSK_TouchForce;
}
