/*
 * Draws inventory slots from GameData.instance.inventory into children item1, item2 and so on, and
 * shows three separate counters. Each slot's name decides its look: "blocked" shows a lock sprite,
 * "empty" hides everything, and any other name is a sprite shown with its count on a black circle.
 * The unlock button spends 1000 chaos stars to turn the first blocked slot empty with count 0.
 * DrapPanel calls UpdateItems after a purchase.
 */
using UnityEngine;

public class InventoryGO : MonoBehaviour
{
    public MarketPopUp popup;

    public Market father;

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
        int blockedCount = 0;
        for (int i = 0; i < GameData.instance.inventory.Length; i++)
        {
            Inventory inventory = GameData.instance.inventory[i];
            // Slot index i draws into the child named "item" plus i+1, which must have amount,
            // black_circle and icon children.
            Transform slot = base.transform.Find("item" + (i + 1).ToString());
            UILabel amountLabel = slot.Find("amount").GetComponent<UILabel>();
            GameObject blackCircle = slot.Find("black_circle").gameObject;
            UISprite icon = slot.Find("icon").GetComponent<UISprite>();

            if (inventory.name == "blocked")
            {
                blockedCount++;
                icon.spriteName = "inventory_candad";
                icon.gameObject.SetActive(true);
                blackCircle.SetActive(false);
                amountLabel.gameObject.SetActive(false);
            }
            else
            {
                if (inventory.name == "empty")
                {
                    icon.gameObject.SetActive(false);
                    blackCircle.SetActive(false);
                    amountLabel.gameObject.SetActive(false);
                }
                else
                {
                    icon.spriteName = inventory.name;
                    icon.gameObject.SetActive(true);
                    blackCircle.SetActive(true);
                    amountLabel.gameObject.SetActive(true);
                    amountLabel.text = inventory.value.ToString();
                }
            }
        }
        // The unlock controls show while at least one slot is blocked.
        if (blockedCount > 0)
        {
            base.transform.Find("unlockBot").gameObject.SetActive(true);
            base.transform.Find("unlock").gameObject.SetActive(true);
        }
        else
        {
            base.transform.Find("unlockBot").gameObject.SetActive(false);
            base.transform.Find("unlock").gameObject.SetActive(false);
        }
        // These counters come from dedicated GameData fields rather than from slots, matching how
        // DrapPanel stores clay and keys.
        base.transform.Find("horror_in_clay/amount").GetComponent<UILabel>().text = GameData.instance.horrorInClay.ToString();
        base.transform.Find("silver_key/amount").GetComponent<UILabel>().text = GameData.instance.silverKey.ToString();
        // Counts the true flags in keystones, e.g. {true, false, true} shows 2.
        base.transform.Find("migo_keystone/amount").GetComponent<UILabel>().text = System.Array.FindAll(GameData.instance.keystones, found => found).Length.ToString();
    }

    private void UnlockSlot()
    {
        for (int i = 0; i < GameData.instance.inventory.Length; i++)
        {
            Inventory inventory = GameData.instance.inventory[i];
            if (inventory.name == "blocked")
            {
                // Only the first blocked slot opens per unlock.
                GameData.instance.SetInventoryData(i, "empty", 0);
                break;
            }
        }
        this.setInventoryItems();
    }

    private void OnClickAUnlock()
    {
        if (!LevelData.market_pause)
        {
            // The sound plays before the star check, even when the unlock is refused.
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
