/*
 * Counts down 3, 2, 1, 0 on a sprite named after each number, with an explosion 0.3 s into each
 * 1.3 s step. When the count passes zero it shows the real game over. A use click before that
 * revives the player instead.
 */
using System;
using UnityEngine;

public class ContinueScr : MonoBehaviour
{
	private int countDown = 3;

	private UISprite num;

	private NGUIAnimation explotion;

	private void Awake()
	{
		this.explotion = base.transform.Find("explotion").GetComponent<NGUIAnimation>();
		this.num = base.transform.Find("num").GetComponent<UISprite>();
		this.ShowNumber();
	}

	private void ShowNumber()
	{
		this.num.gameObject.SetActive(true);
		this.num.spriteName = this.countDown.ToString();
		base.Invoke("ActivateExplotion", 0.3f);
		base.Invoke("EndNumber", 1.3f);
	}

	private void ActivateExplotion()
	{
		this.explotion.gameObject.SetActive(true);
		this.explotion.PlayAnimation();
	}

	private void EndNumber()
	{
		this.explotion.gameObject.SetActive(false);
		this.num.gameObject.SetActive(false);
		this.countDown--;
		// After 0 is shown the count falls to -1, so four numbers appear over about 5.2 s.
		if (this.countDown >= 0)
		{
			this.ShowNumber();
		}
		else
		{
			LevelData.level.ReallyShowGameOver();
			base.CancelInvoke("ActivateExplotion");
			base.CancelInvoke("EndNumber");
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnClickUse()
	{
		// Pending invokes are cancelled so that no later step or game over runs after the revive.
		base.CancelInvoke("ActivateExplotion");
		base.CancelInvoke("EndNumber");
		UnityEngine.Object.Destroy(base.gameObject);
		Audio.GetInstance().audioManager.Play("sfx_REVIVE_1UP_CONSUMED");
		LevelData.level.ResucitateCthulhu();
		GameData.ga.LogEvent("GameOver", "Continue", "Level " + LevelData.level.levelID, 1L);
	}
}
