/*
 * A modal pop-up that pauses the game and shows one of its "Buying", "Not" or "Unlock" children.
 * Its add button trades chaos stars for unlocking an inventory slot.
 */
using UnityEngine;

public class CIrclesPopUp : MonoBehaviour
{
	public const string BUYING = "Buying";

	public const string NOT_ENOUGHT_MONEY = "Not";

	public const string UNLOCK_CIRCLE = "Unlock";

	private GUICircles parent;

	public float addValue = 1000f;

	private void Start()
	{
		this.parent = base.transform.parent.GetComponent<GUICircles>();
	}

	public void ShowPopUp(string type)
	{
		LevelData.game_pause = true;
		base.transform.Find(BUYING).gameObject.SetActive(false);
		base.transform.Find(NOT_ENOUGHT_MONEY).gameObject.SetActive(false);
		base.transform.Find(UNLOCK_CIRCLE).gameObject.SetActive(false);
		// type must name one of the three children. All three are hidden first, so only the
		// requested one shows.
		base.transform.Find(type).gameObject.SetActive(true);
		base.gameObject.SetActive(true);
	}

	private void OnClickClose()
	{
		LevelData.game_pause = false;
		base.gameObject.SetActive(false);
	}

	private void OnClickAddButton()
	{
		if (GameData.instance.chaosStars >= this.addValue)
		{
			GameData.instance.chaosStars -= (int)this.addValue;
			LevelData.gui.stars.text = GameData.instance.chaosStars.ToString();
			Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
			// Only the first slot named "blocked" is opened, reset to "empty" with value 0, so one
			// purchase unlocks one slot.
			for (int i = 0; i < GameData.instance.inventory.Length; i++)
			{
				Inventory slot = GameData.instance.inventory[i];
				if (slot.name == "blocked")
				{
					GameData.instance.SetInventoryData(i, "empty", 0);
					break;
				}
			}
			this.parent.WriteCircles();
			this.OnClickClose();
		}
		else
		{
			// Swaps to the not-enough-money child, and the game stays paused.
			this.ShowPopUp(NOT_ENOUGHT_MONEY);
		}
	}
}
