/*
 * Shows one modal popup in two modes: a plain message, or a buy confirmation with an icon and an
 * Add button. Opening either mode sets LevelData.market_pause, and closing or pressing Add clears
 * it. The Add button forwards to the DrapPanel given to the last ShowBuyPopUp call. Start caches
 * the children and hides the popup, so the Show methods depend on Start having run.
 */
using UnityEngine;

public class MarketPopUp : MonoBehaviour {

	private GameObject addBot;
	private GameObject add;

	private UILabel description;
	private UILabel addtext;
	private UISprite icon;
	private DrapPanel panel;

	void Start () 
	{

		addBot = transform.Find("addBot").gameObject;
		add = transform.Find("add").gameObject;
		description = transform.Find("description").GetComponent<UILabel>();
		addtext = transform.Find("add").GetComponent<UILabel>();

		icon = transform.Find("icon").GetComponent<UISprite>();

		transform.gameObject.SetActive(false);
		
	}
	
	public void ShowMessagePopUp(string text)
	{
		addBot.SetActive(false);
		add.SetActive(false);
		icon.gameObject.SetActive(false);
		description.text = text;
		transform.gameObject.SetActive(true);
		LevelData.market_pause = true;
	}

	public void ShowBuyPopUp(string text, string pIcon, DrapPanel pPanel, string type)
	{
		LevelData.market_pause = true;
		Audio.GetInstance().audioManager.Play("sfx_TAP_SHOP_ITEM_TOOLTIP");
		addBot.SetActive(true);
		add.SetActive(true);

		icon.gameObject.SetActive(true);
		icon.spriteName = pIcon;
		icon.MakePixelPerfect();
		// Icons other than the four listed are scaled 1.5x after MakePixelPerfect; of the listed
		// ones, hat1 to hat3 start with "h" and get 1.2x, while aviatorGlasses keeps its native
		// size.
		if (pIcon != "aviatorGlasses" && pIcon != "hat2" && pIcon != "hat1" && pIcon != "hat3")
		{
			icon.transform.localScale *= 1.5f;
		}
		else if (pIcon.IndexOf("h") == 0)
		{
			Debug.Log("ENTRAAAAA");
			icon.transform.localScale *= 1.2f;
		}

		description.text = text;
		transform.gameObject.SetActive(true);

		if (type == "typeItem")
		{
			addtext.text = "Add this to your items?";
		}
		else
		{
			addtext.text = "Add this to your gear?";
		}
		panel = pPanel;
		
	}
	/// <summary>
	/// Lifts the pause before handing control to the stored panel; this method does not hide the
	/// popup itself.
	/// </summary>
	public void OnClickAdd()
	{
		LevelData.market_pause = false;
		panel.OnClickAdd();
	}

	private void OnClickClose()
	{
		Audio.GetInstance().audioManager.Play("sfx_items_bounce_on_ground_ALSO_skip_and_close");
		transform.gameObject.SetActive(false);
		LevelData.market_pause = false;
	}
}
