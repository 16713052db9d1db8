using UnityEngine;

public class PlaneWarning : MonoBehaviour
{
	private Animator anim;

	private Vector3 posIni;

	private bool isWarning;

	private void Start()
	{
		this.anim = base.transform.GetComponent<Animator>();
		this.posIni = base.transform.position;
		this.isWarning = false;
	}

	public void Alert(float duration, Vector3 pos)
	{
		if (this.isWarning)
		{
			return;
		}
		float num = Mathf.Abs(Mathf.Abs(LevelData.Cthulu.position.z) - Mathf.Abs(pos.z)) / 10f;
		if (LevelData.Cthulu.position.z < pos.z)
		{
			num *= -1f;
		}
		Vector3 v = this.posIni;
		v.y += num;
		base.transform.position = v;
		this.anim.SetBool("warning", true);
		base.Invoke("WarningToFalse", 0.1f);
		float num2 = duration - 1f;
		if (num2 < 0.1f)
		{
			num2 = 0.1f;
		}
		this.isWarning = true;
		base.Invoke("SetWarningExplode", num2);
	}

	private void WarningToFalse()
	{
		this.anim.SetBool("warning", false);
		this.anim.SetBool("warningExplode", false);
		this.isWarning = false;
	}

	private void SetWarningExplode()
	{
		Audio.GetInstance().audioManager.Play("sfx_elder_enemyspotted");
		this.anim.SetBool("warningExplode", true);
		base.Invoke("WarningToFalse", 0.1f);
	}
}
