using System.Runtime.CompilerServices;
using UnityEngine;

public class InventoryGO : MonoBehaviour
{
    public MarketPopUp popup;

    public Market father;

    public InventoryGO()
    {
    }

    private void Start()
    {
        this.setInventoryItems();
    }

    public void UpdateItems()
    {
        this.setInventoryItems();
    }

    private void setInventoryItems()
    {
        int num = 0;
        for (int i = 0; i < GameData.instance.inventory.Length; i++)
        {
            Inventory inventory = GameData.instance.inventory[i];
            Transform transform = base.transform.Find("item" + (i + 1).ToString());
            UILabel component = transform.Find("amount").GetComponent<UILabel>();
            GameObject gameObject = transform.Find("black_circle").gameObject;
            UISprite component2 = transform.Find("icon").GetComponent<UISprite>();

            if (inventory.name == "blocked")
            {
                num++;
                component2.spriteName = "inventory_candad";
                component2.gameObject.SetActive(true);
                gameObject.gameObject.SetActive(false);
                component.gameObject.SetActive(false);
            }
            else
            {
                if (inventory.name == "empty")
                {
                    component2.gameObject.SetActive(false);
                    gameObject.gameObject.SetActive(false);
                    component.gameObject.SetActive(false);
                }
                else
                {
                    component2.spriteName = inventory.name;
                    component2.gameObject.SetActive(true);
                    gameObject.gameObject.SetActive(true);
                    component.gameObject.SetActive(true);
                    component.text = inventory.value.ToString();
                }
            }
        }
        if (num > 0)
        {
            base.transform.Find("unlockBot").gameObject.SetActive(true);
            base.transform.Find("unlock").gameObject.SetActive(true);
        }
        else
        {
            base.transform.Find("unlockBot").gameObject.SetActive(false);
            base.transform.Find("unlock").gameObject.SetActive(false);
        }
        base.transform.Find("horror_in_clay/amount").GetComponent<UILabel>().text = GameData.instance.horrorInClay.ToString();
        base.transform.Find("silver_key/amount").GetComponent<UILabel>().text = GameData.instance.silverKey.ToString();
        base.transform.Find("migo_keystone/amount").GetComponent<UILabel>().text = System.Array.FindAll(GameData.instance.keystones, found => found).Length.ToString();
    }

    private void UnlockSlot()
    {
        for (int i = 0; i < GameData.instance.inventory.Length; i++)
        {
            Inventory inventory = GameData.instance.inventory[i];
            if (inventory.name == "blocked")
            {
                GameData.instance.SetInventoryData(i, "empty", 0);
                break;
            }
        }
        this.setInventoryItems();
    }

    private void OnClickAUnlock()
    {
        if (LevelData.market_pause)
        {
        }
        else
        {
            Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
            if (GameData.instance.chaosStars >= 1000)
            {
                this.UnlockSlot();
                GameData.instance.chaosStars -= 1000;
                this.father.UpdateStars();
            }
            else
            {
                this.popup.ShowMessagePopUp("You need more Chaos Stars to unlock a slot.");
            }
        }
    }
}
