/*
 * Fades a boss health bar in and out by moving its panel's alpha about one unit per second,
 * holding still while LevelData.game_pause is set. Sets the red sprite's fill from the energy
 * left.
 */
using System.Collections;
using UnityEngine;

public class BossEnergyBar : MonoBehaviour
{
	public float EnergyInit;

	private UISprite red;

	private UIPanel panel;

	private void Start()
	{
		this.panel = base.transform.GetComponent<UIPanel>();
		this.red = base.transform.Find("red").GetComponent<UISprite>();
		// The panel starts fully transparent, so the bar stays hidden until ShowEnergyBar runs.
		this.panel.alpha = 0f;
	}

	public void ShowEnergyBar()
	{
		base.StartCoroutine("ShowCoroutine");
	}

	public void SetDamage(float pEnergy)
	{
		// This is the ratio of remaining to initial energy: 250 of 1000 gives a fill of 0.25.
		this.red.fillAmount = pEnergy / this.EnergyInit;
	}

	private IEnumerator ShowCoroutine()
	{
		while (this.panel.alpha < 1f)
		{
			if (!LevelData.game_pause)
			{
				this.panel.alpha += Time.deltaTime;
			}
			yield return null;
		}
		this.panel.alpha = 1f;
		yield break;
	}

	public void HideEnergyBar()
	{
		base.StartCoroutine("HideCoroutine");
	}

	private IEnumerator HideCoroutine()
	{
		while (this.panel.alpha > 0f)
		{
			if (!LevelData.game_pause)
			{
				this.panel.alpha -= Time.deltaTime;
			}
			yield return null;
		}
		this.panel.alpha = 0f;
		yield break;
	}
}
