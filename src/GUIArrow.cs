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
		float num = Vector2.Distance(this.cPos, this.fPos);
		float num2 = -(Mathf.Abs(this.cPos.y) - Mathf.Abs(this.fPos.y));
		float num3 = num2 / num;
		float num4 = 57.29578f * Mathf.Asin(num3);
		if (this.cPos.x > this.fPos.x)
		{
			num4 = 180f - num4;
		}
		if (!float.IsNaN(num4))
		{
			this.myRot.z = num4;
			base.transform.localEulerAngles = this.myRot;
		}
	}
}
