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
		base.transform.Find("Buying").gameObject.SetActive(false);
		base.transform.Find("Not").gameObject.SetActive(false);
		base.transform.Find("Unlock").gameObject.SetActive(false);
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
		if ((float)GameData.instance.chaosStars >= this.addValue)
		{
			GameData gameData = GameData.instance;
			gameData.chaosStars -= (int)this.addValue;
			LevelData.gui.stars.text = GameData.instance.chaosStars.ToString();
			Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
			for (int i = 0; i < GameData.instance.inventory.Length; i++)
			{
				Inventory inventory = GameData.instance.inventory[i];
				if (inventory.name == "blocked")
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
			this.ShowPopUp("Not");
		}
	}
}
