/*
 * While the game is unpaused, turns the arrow on its z axis on each physics step so it points from
 * Cthulhu toward the level exit.
 */
using UnityEngine;

public class GUIArrow : MonoBehaviour
{
	private Transform Cthulhu;

	private Transform FinishLine;

	private Vector3 cPos;

	private Vector3 fPos;

	private Vector3 myRot;

	private void Start()
	{
		this.cPos = Vector2.zero;
		this.fPos = Vector2.zero;
		this.myRot = base.transform.localEulerAngles;
		this.Cthulhu = LevelData.Cthulu;
		this.FinishLine = LevelData.level.exit.transform;
	}

	private void FixedUpdate()
	{
		if (LevelData.game_pause)
		{
			return;
		}
		this.cPos = this.Cthulhu.position;
		this.fPos = this.FinishLine.position;
		float distance = Vector2.Distance(this.cPos, this.fPos);
		// Uses absolute heights. With Cthulhu at (0,0) and the exit at (3,4), a distance of 5 and
		// a difference of 4 give asin(0.8), about 53 degrees; an exit to the left gives 180 minus
		// that.
		float heightDiff = -(Mathf.Abs(this.cPos.y) - Mathf.Abs(this.fPos.y));
		float sine = heightDiff / distance;
		float angle = Mathf.Rad2Deg * Mathf.Asin(sine);
		if (this.cPos.x > this.fPos.x)
		{
			angle = 180f - angle;
		}
		// A zero distance gives 0/0, which is NaN, so the rotation is left unchanged.
		if (!float.IsNaN(angle))
		{
			this.myRot.z = angle;
			base.transform.localEulerAngles = this.myRot;
		}
	}
}
