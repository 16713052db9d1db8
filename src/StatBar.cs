/*
 * Drives one upgrade row of the stats tab, which has five segment sprites (bar1 to bar5) and a
 * "bot" buy button. SetValue colors segments up to the value white and those above it black, and
 * the segments gained since the previous call fade from black to white. A first click on the
 * button widens it into its buy state and tells the LeftPanel to collapse the other rows; a second
 * click asks the LeftPanel to buy. The row's GameObject name is the key that LeftPanel switches
 * on.
 */
using UnityEngine;
using System.Collections;

public class StatBar : MonoBehaviour {

	private int myValue;
	private int prevValue;
	private Transform bot;
	private bool clicked;
	public LeftPanel father;

	private int initialValue = 100;

	private UISprite[] bars;
	private float alphaCount;

	// Use this for initialization
	void Start () {
		bot = transform.Find("bot");
	}

	public void BackToIni()
	{
		clicked = false;
		bot.Find("plus").gameObject.SetActive(true);
		bot.Find("star").gameObject.SetActive(false);
		bot.Find("texto").gameObject.SetActive(false);
		UISprite botback = bot.Find("bot_back").GetComponent<UISprite>();
		Vector3 newVec = botback.transform.localScale;
		// Width 67 is the collapsed button; OnClickHelp widens it to 120.
		newVec.x = 67;
		botback.transform.localScale = newVec;


	}
	 /// <summary>
	 /// Example: with prevValue 2 and val 3, bar1 and bar2 turn white at once, bar3 fades in and
	 /// bar4 to bar5 turn black. On the first call prevValue is 0, so every filled segment fades.
	 /// At 5 or more the buy button is hidden.
	 /// </summary>
	 public void SetValue(int val)	{

	 	myValue = val;
	 	bars = new UISprite[5];
		for (int i =0; i < 5; i++)
		{
			UISprite back = transform.Find("bar"+ (i+1).ToString()).GetComponent<UISprite>();
			if (i+1 <= myValue)
			{
				if (i >= prevValue )
				{
					bars[i] = back;
				}
				else
				{
					back.color = Color.white;
					bars[i] = null;
				}
			}
			else
			{
				back.color = Color.black;
				bars[i] = null;
			}
		}
		prevValue = myValue;
		if (myValue >= 5)
		{
			transform.Find("bot").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("bot").gameObject.SetActive(true);
		}
		alphaCount = 0;
		StartCoroutine("AlphaRoutine");
	}

	private IEnumerator AlphaRoutine()
	{
		while(alphaCount < 1)
		{
			// Unscaled time keeps the fade moving while the shop runs with timeScale at 0,
			// finishing after about one second.
			alphaCount += Time.unscaledDeltaTime;
			for (int i =0; i < bars.Length; i++)
			{
				if (bars[i] != null) bars[i].color = Color.Lerp(Color.black, Color.white, alphaCount);
			}
			yield return null;
		}
		for (int i =0; i < bars.Length; i++)
		{
			if (bars[i] != null) bars[i].color = Color.white;
		}
		

	}
	

	private void OnClickHelp()
	{
		if (LevelData.market_pause) return;

		// Clicks are ignored while paused; clicked stays true until BackToIni resets it, so the
		// next click counts as the purchase.
		if (!clicked)
		{
			clicked = true;
			bot.Find("plus").gameObject.SetActive(false);
			bot.Find("star").gameObject.SetActive(true);
			UILabel texto = bot.Find("texto").GetComponent<UILabel>();
			texto.gameObject.SetActive(true);

			UISprite botback = bot.Find("bot_back").GetComponent<UISprite>();
			Vector3 newVec = botback.transform.localScale;

			newVec.x = 120;
			botback.transform.localScale = newVec;

			father.OnFirstClickStatPlus(this.transform.name);

			Audio.GetInstance().audioManager.Play("sfx_TAP_SHOP_ITEM_TOOLTIP");
		}
		else
		{
			father.OnSecondClickStatPlus(this.transform.name);
			Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");

		}

	}
}
