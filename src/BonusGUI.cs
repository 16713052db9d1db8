/*
 * Sweeps the "back" sprite's radial fill in or out over about one second, since fillAmount moves
 * by Time.deltaTime each frame. Showing hides the object half a second after the fill completes.
 * Hiding deactivates it as soon as the fill reaches zero.
 */
using System.Collections;
using UnityEngine;

public class BonusGUI : MonoBehaviour
{
	private UISprite back;

	private void Awake()
	{
		this.back = base.transform.Find("back").GetComponent<UISprite>();
	}

	public void ShowBonus()
	{
		base.gameObject.SetActive(true);
		this.back.fillAmount = 0f;
		base.StartCoroutine("ShowCoroutine");
	}

	private IEnumerator ShowCoroutine()
	{
		while (this.back.fillAmount < 1f)
		{
			this.back.fillAmount += Time.deltaTime;
			yield return null;
		}
		this.back.fillAmount = 1f;
		base.Invoke("goBonus", 0.5f);
		yield break;
	}

	private void goBonus()
	{
		base.gameObject.SetActive(false);
	}

	public void HideBonus()
	{
		this.back.fillAmount = 1f;
		base.gameObject.SetActive(true);
		base.StartCoroutine("HideCoroutine");
	}

	private IEnumerator HideCoroutine()
	{
		while (this.back.fillAmount > 0f)
		{
			this.back.fillAmount -= Time.deltaTime;
			yield return null;
		}
		this.back.fillAmount = 0f;
		base.gameObject.SetActive(false);
		yield break;
	}
}
