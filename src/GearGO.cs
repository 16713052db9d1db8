/*
 * Draws the gear slots from GameData.instance.gear into child objects item1, item2 and so on, and
 * handles wearing and unlocking. Each slot's type decides its look: "blocked" shows a lock sprite,
 * "empty" hides the icon, and anything else shows its sprite, with the hanger shown only for
 * "putted". Clicking a filled slot wears it and dresses the character through Market, while the
 * unlock button spends 1000 chaos stars to open the first blocked slot. DrapPanel calls
 * UpdateItems after a gear purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class GearGO : MonoBehaviour
{
    public MarketPopUp popup;

    public Market father;

    private void Start()
    {
        this.setGearItems();
    }

    public void UpdateItems()
    {
        this.setGearItems();
    }

    private void setGearItems()
    {
        int blockedCount = 0;
        for (int i = 0; i < GameData.instance.gear.Length; i++)
        {
            Gear gear = GameData.instance.gear[i];
            // Child names are one-based, so slot index 0 draws into "item1"; if that child is
            // missing, Find returns null and the next line throws.
            Transform itemTransform = base.transform.Find("item" + (i + 1).ToString());
            GameObject hanger = itemTransform.Find("percha").gameObject;
            UISprite icon = itemTransform.Find("icon").GetComponent<UISprite>();
            // The hanger is reset on every redraw, so only slots whose type is currently "putted"
            // show it.
            hanger.SetActive(false);
            if (gear.type == "blocked")
            {
                blockedCount++;
                icon.spriteName = "inventory_candad";
                icon.gameObject.SetActive(true);
            }
            else
            {
                if (gear.type == "empty")
                {
                    icon.gameObject.SetActive(false);
                }
                else
                {
                    icon.spriteName = gear.name;
                    icon.gameObject.SetActive(true);
                    if (gear.type == "putted")
                    {
                        hanger.SetActive(true);
                    }
                }
            }
        }
        // The unlock controls stay visible while any slot is blocked.
        if (blockedCount > 0)
        {
            base.transform.Find("unlockBot").gameObject.SetActive(true);
            base.transform.Find("unlock").gameObject.SetActive(true);
            return;
        }
        base.transform.Find("unlockBot").gameObject.SetActive(false);
        base.transform.Find("unlock").gameObject.SetActive(false);
    }

    private void OnClickGearItem(GameObject item)
    {
        string slotName = item.transform.parent.name;
        // Drops the first four characters of the parent name, e.g. "item7" becomes 7 and index 6.
        int slotIndex = int.Parse(slotName.Remove(0, 4)) - 1;
        if (GameData.instance.gear[slotIndex].type != "blocked" && GameData.instance.gear[slotIndex].type != "empty")
        {
            GameData.instance.WearGear(GameData.instance.gear[slotIndex].name);
            this.setGearItems();
            this.father.DressCthulhu(GameData.instance.gear[slotIndex].name);
            return;
        }
        if (GameData.instance.gear[slotIndex].type == "empty")
        {
            // An empty slot passes "No ONE" to WearGear, then dresses with that empty slot's name.
            GameData.instance.WearGear("No ONE");
            this.setGearItems();
            this.father.DressCthulhu(GameData.instance.gear[slotIndex].name);
        }
    }

    private void UnlockSlot()
    {
        for (int i = 0; i < GameData.instance.gear.Length; i++)
        {
            Gear gear = GameData.instance.gear[i];
            if (gear.type == "blocked")
            {
                // Opens only the first blocked slot found, then stops.
                GameData.instance.SetGearData(i, string.Empty, "empty");
                this.setGearItems();
                break;
            }
        }
        this.setGearItems();
    }

    private void OnClickAUnlock()
    {
        if (!LevelData.market_pause)
        {
            Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
            // The purchase sound plays before the star check, so it also plays when the unlock is
            // refused.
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
