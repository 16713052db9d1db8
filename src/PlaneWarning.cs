/*
 * Moves a warning marker up or down from its start height by how far the threat is from Cthulhu
 * along z. About a second before the duration ends, it triggers an explode animation and sound.
 */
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
		// For example, Cthulhu at z 20 and the threat at z 50 give 30/10 = 3, which is negated to
		// -3 because 20 < 50.
		float offsetY = Mathf.Abs(Mathf.Abs(LevelData.Cthulu.position.z) - Mathf.Abs(pos.z)) / 10f;
		if (LevelData.Cthulu.position.z < pos.z)
		{
			offsetY *= -1f;
		}
		Vector3 v = this.posIni;
		v.y += offsetY;
		base.transform.position = v;
		this.anim.SetBool("warning", true);
		base.Invoke("WarningToFalse", 0.1f);
		// The delay is clamped, so a duration of 0.5 gives 0.1 s instead of -0.5.
		float explodeDelay = duration - 1f;
		if (explodeDelay < 0.1f)
		{
			explodeDelay = 0.1f;
		}
		// WarningToFalse clears this flag 0.1 s later, so repeat calls are ignored only within
		// that window.
		this.isWarning = true;
		base.Invoke("SetWarningExplode", explodeDelay);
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
