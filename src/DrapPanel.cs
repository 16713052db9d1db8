/*
 * Runs the market's buy panel. Start fills a fixed 28-entry catalogue, and the button handlers
 * turn a clicked object's name into an index that SetSale stores in currentID. Item and decorative
 * entries open a pop-up, and OnClickAdd then charges chaos stars and adds the entry to inventory
 * counters or gear, refreshing InventoryGO, GearGO and the star display. In-app entries start a
 * real-money purchase through GameData.androidBuy. Its result events are attached in OnEnable and
 * detached in OnDisable, together with an alert that is created each time the panel is enabled. A
 * separate receipt path sends a StoreKit receipt to a web service and credits stars when the
 * service answers "1".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DrapPanel : MonoBehaviour
{
	public MarketPopUp popup;

	public Market market;

	public InventoryGO inventory;

	public GearGO gear;

	/// <summary>
	/// OnProductsReceived sets this together with productsReceived, replacing the whole list rather
	/// than merging into it.
	/// </summary>
	private List<StoreKitProduct> products = new List<StoreKitProduct>();

	private GUIAlert alert;

	private bool productsReceived;

	/// <summary>
	/// Catalogue indexed by button number minus one: 0-11 are typeItem, 12-14 are typeInApp with a
	/// price of 0, and 15-27 are typeDecorative.
	/// </summary>
	private ItemData[] itemsInfo;

	/// <summary>
	/// Index of the entry chosen by the most recent SetSale call; OnClickAdd charges for this
	/// entry, so it always refers to that last choice.
	/// </summary>
	private int currentID;

	/// <summary>
	/// Stars credited by OnAndroidMakePurchaseOK; SetSale sets it from the in-app entry's name.
	/// </summary>
	private int chaosBuyAmount;

	private void Start()
	{
		// Unity calls OnEnable before Start, so the purchase event handlers are already attached
		// when this request goes out.
		GameData.androidBuy.Request();
		// Fixed size 28; an id outside 0-27 coming from OnClickBuy or OnClickQuestion throws
		// IndexOutOfRangeException.
		this.itemsInfo = new ItemData[28];
		this.itemsInfo[0] = new ItemData("Unspeakable Heart", "Instantly activates UNSPEAKABLE HORROR MODE, upgrading The Mighty Cthulhu's health to 200%.", 250, "unspeakable", "typeItem", "unspeakable", string.Empty);
		this.itemsInfo[1] = new ItemData("DOOM DIE", "Bring the DOOM.", 500, "doom_die", "typeItem", "doom_die", string.Empty);
		this.itemsInfo[2] = new ItemData("HORROR IN CLAY", "Automatically revives The Mighty Cthulhu after death.", 800, "horror_in_clay", "typeItem", "horror_in_clay", string.Empty);
		this.itemsInfo[3] = new ItemData("STENCH OF SHOGGOTH", "Summons a swarm of infant Shoglets to your accursed location.", 800, "bottle", "typeItem", "bottle", string.Empty);
		this.itemsInfo[4] = new ItemData("ULTHARIAN MILK", "Summons the fighting Cats of Ulthar to your immediate location, destroying all buildings on the screen!", 800, "lunar_milk", "typeItem", "lunar_milk", string.Empty);
		this.itemsInfo[5] = new ItemData("ZOOG RUSH", "Summons a wave of ravenous Zoogs to your immediate location, devouring all enemies on the screen!", 800, "sog_rush", "typeItem", "sog_rush", string.Empty);
		this.itemsInfo[6] = new ItemData("LIGHTNING SHARD", "Grants Cthulhu the power of Cosmic Lightning.", 1200, "moon_yard", "typeItem", "moon_yard", string.Empty);
		this.itemsInfo[7] = new ItemData("infernal SHARD", "Grants Cthulhu the power of Infernal Blaze.", 1500, "infernal_shard", "typeItem", "infernal_shard", string.Empty);
		this.itemsInfo[8] = new ItemData("BLACK HOLE SHARD", "Grants Cthulhu the power of an imploded sun.", 2000, "voidShard", "typeItem", "voidShard", string.Empty);
		this.itemsInfo[9] = new ItemData("ICHOR OF AZATHOTH", "Summon the chaotic wrath of Daemon Sultan Azathoth, and instantly vanquish every foe and structure on the screen.", 2200, "ichor_of_azazoth", "typeItem", "ichor_of_azazoth", string.Empty);
		this.itemsInfo[10] = new ItemData("SILVER KEY", "Unlock secret vistas of reality wherever glowing key holes appear.", 2500, "silver_key", "typeItem", "silver_key", string.Empty);
		this.itemsInfo[11] = new ItemData("5 SILVER KEYs", "Unlock secret vistas of reality wherever glowing key holes appear.", 5000, "silver_key", "typeItem", "silver_key", string.Empty);
		// In-app entries cost 0 stars and carry an Android product code. Their names must begin
		// with a number, because SetSale parses it as the amount to credit, e.g. "50,000 chaos
		// stars" gives 50000.
		this.itemsInfo[12] = new ItemData("10,000 chaos stars", "buy", 0, "stars1", "typeInApp", InAppCodes.small_stars_chest, "small_stars_chest_cthulhu");
		this.itemsInfo[13] = new ItemData("50,000 chaos stars", "buy", 0, "stars2", "typeInApp", InAppCodes.medium_stars_chest, "medium_stars_chest_cthulhu");
		this.itemsInfo[14] = new ItemData("250,000 chaos stars", "buy", 0, "stars3", "typeInApp", InAppCodes.large_stars_chest, "large_stars_chest_cthulhu");
		// Decorative entries go into gear, and SetSale refuses an entry that is already owned, so
		// each one can be bought only while it is not held.
		this.itemsInfo[15] = new ItemData("PICKMAN'S  MONOCLE", "Increases the power of The Mighty Cthulhu'S TENTACLE WHIP by 35%.", 50000, "monocle", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[16] = new ItemData("ULTHARIAN KITTY CAP", "Increases The Mighty Cthulhu's speed by 30% when equipped.", 75000, "hat4", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[17] = new ItemData("ACURSED AVIATORS", "Enhances Cthulhu's jump by 50% when equipped.", 90000, "aviatorGlasses", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[18] = new ItemData("CTHULHU CAP", "Regenerates 2% health per second when equipped.", 100000, "hat1", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[19] = new ItemData("DREADFUL DERBY", "Increases Cthulhu's PUNCH POWER by 20% when equipped.", 125000, "cupHat1", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[20] = new ItemData("DUBLIN DERBY", "Increases Cthulhu's PUNCH POWER by 30%, and chance of revealing ITEMS by 10% when equipped.", 300000, "cupHat2", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[21] = new ItemData("ELDER ARMOR", "Reduce damage from ELDER GUARD attack by 50% when equipped.", 650000, "helmet", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[22] = new ItemData("MI-GO CAP", "Reduce damage from MI-GO attack by 50% when equipped.", 650000, "hat2", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[23] = new ItemData("NYARLATHOTEP CAP", "Doubles all BONUS STARS when equipped.", 650000, "hat3", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[24] = new ItemData("LIGHTNING  TOPPER", "Grants indefinite COSMIC LIGHTNING when equipped.", 650000, "lightHat", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[25] = new ItemData("INFERNAL  TOPPER", "Grants indefinite INFERNAL BLAZE when equipped.", 650000, "fireHat", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[26] = new ItemData("UNSPEAKABLE TOPPER", "Begin each level in UNSPEAKABLE HORROR MODE.", 1000000, "heartHat", "typeDecorative", string.Empty, string.Empty);
		this.itemsInfo[27] = new ItemData("CHAOS TOPPER", "Doubles all CHAOS STARS collected while equipped.", 1000000, "cupHat3", "typeDecorative", string.Empty, string.Empty);
	}

	private void OnEnable()
	{
		// A new alert is created on every enable and destroyed in OnDisable, so code that uses
		// this.alert relies on the panel having been enabled first.
		GameObject alertObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Alert") as GameObject);
		this.alert = alertObject.GetComponent<GUIAlert>();
		Debug.Log("GET PRODUCTS ---");
		// OnDisable can remove these handlers using new delegate instances, because delegates
		// compare equal by target and method.
		GameData.androidBuy.OnMakePurchaseOK += new Action<string>(this.OnAndroidMakePurchaseOK);
		GameData.androidBuy.OnProductListRequestFailed += new Action<string>(this.OnAndroidProductListRequestFailed);
		GameData.androidBuy.OnProductUnlockBuyed += new Action(this.OnAndroidProductUnlockBuyed);
		GameData.androidBuy.OnError += new Action<string>(this.OnAndroidError);
	}

	private void OnAndroidMakePurchaseOK(string msn)
	{
		// The message is ignored. The amount credited is whatever the last in-app SetSale stored,
		// and nothing resets it afterwards.
		GameData.instance.chaosStars += this.chaosBuyAmount;
		this.market.UpdateStars();
		this.alert.ShowTextAlert("Thanks for purchasing.");
	}

	private void OnAndroidProductListRequestFailed(string msn)
	{
		Debug.Log("OnAndroidProductListRequestFailed " + msn);
		this.alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	private void OnAndroidProductUnlockBuyed()
	{
		Debug.Log("OnAndroidProductUnlockBuyed ");
		this.alert.ShowTextAlert("Thanks for Buying.");
	}

	private void OnAndroidError(string msn)
	{
		Debug.Log("OnAndroidError " + msn);
		this.alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	private void OnPurchaseFailed(string obj)
	{
		Debug.Log("OnPurchaseFailed. Put an Alert");
		this.alert.ShowTextAlert("Purchase failed.");
	}

	private void OnPurchaseCancelled(string obj)
	{
		Debug.Log("OnPurchaseCancelled. Put an Alert");
		this.alert.ShowTextAlert("Purchase canceled.");
	}

	private void OnPurchaseSuccess(StoreKitTransaction obj)
	{
		Debug.Log("OnPurchaseSuccess.");
		Debug.Log(obj.base64EncodedTransactionReceipt);
		Debug.Log("------------------------------------------");
		// Runs the receipt check as a coroutine so the web request is polled across frames instead
		// of blocking.
		base.StartCoroutine(this.ValidateReceipt(obj));
	}

	/// <summary>
	/// The server reply decides the outcome. "1" credits stars for the transaction's product, "-1"
	/// shows a generic error, and any other text is shown inside brackets, e.g. "0" gives
	/// "Validation error [0].". A transport error takes precedence over any reply text.
	/// </summary>
	private IEnumerator ValidateReceipt(StoreKitTransaction storeKitTransaction)
	{
		string url = "http://games.example/services/cthulhu/storekit/receipt/&encode=" + storeKitTransaction.base64EncodedTransactionReceipt;
		WWW www = new WWW(url);
		Debug.Log("URL TO VALIDATE");
		Debug.Log(url);
		while (!www.isDone)
		{
			yield return null;
		}
		// After the loop isDone is true, so a failure here comes only from a non-empty error
		// string.
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			this.alert.ShowTextAlert("Validation Failed.");
		}
		else if (www.text == "1")
		{
			// The amount comes from InAppCodes by product identifier, not from chaosBuyAmount as
			// on the Android path.
			GameData.instance.chaosStars += InAppCodes.getChaosStarsByProductId(storeKitTransaction.productIdentifier);
			this.alert.ShowTextAlert("Thanks for purchasing.");
			this.market.UpdateStars();
		}
		else if (www.text == "-1")
		{
			this.alert.ShowTextAlert("Validation error.");
		}
		else
		{
			this.alert.ShowTextAlert(string.Concat(new string[]
			{
				"Validation error [",
				www.text,
				"]."
			}));
		}
		yield return null;
	}

	private void OnProductsListFailed(string obj)
	{
		Debug.Log("Failed on receive product list. Put an Alert");
		this.alert.ShowTextAlert("Error. Please try again later.");
	}

	private void OnDisable()
	{
		GameData.androidBuy.OnMakePurchaseOK -= new Action<string>(this.OnAndroidMakePurchaseOK);
		GameData.androidBuy.OnProductListRequestFailed -= new Action<string>(this.OnAndroidProductListRequestFailed);
		GameData.androidBuy.OnProductUnlockBuyed -= new Action(this.OnAndroidProductUnlockBuyed);
		GameData.androidBuy.OnError -= new Action<string>(this.OnAndroidError);
		UnityEngine.Object.Destroy(this.alert.gameObject);
	}

	private void OnProductsReceived(List<StoreKitProduct> allProducts)
	{
		Debug.Log("received total products: " + allProducts.Count);
		this.productsReceived = true;
		this.products = allProducts;
	}

	/// <summary>
	/// Charges for itemsInfo[currentID]. The price is checked first, and that early return also
	/// skips the star refresh at the end. Stars are deducted only after the item is actually
	/// stored, so a full inventory or full gear costs nothing.
	/// </summary>
	public void OnClickAdd()
	{
		if (this.itemsInfo[this.currentID].stars > GameData.instance.chaosStars)
		{
			this.popup.ShowMessagePopUp("You don't have enough stars to buy this item.");
			return;
		}
		else if (this.itemsInfo[this.currentID].type == "typeItem")
		{
			// These three entries are kept in dedicated GameData counters instead of inventory
			// slots.
			if (this.itemsInfo[this.currentID].name != "HORROR IN CLAY" && this.itemsInfo[this.currentID].name != "SILVER KEY" && this.itemsInfo[this.currentID].name != "5 SILVER KEYs")
			{
				// Switches the left panel to the inventory view before the item is added.
				this.market.leftPanel.SetInventory();
				// No entry in the Start catalogue has this name, so for those entries this branch,
				// with its 10-per-item limit, always runs.
				if (this.itemsInfo[this.currentID].name != "migoKeystone")
				{
					// The limit is looked up by inAppCode, which equals the sprite name for these
					// entries, e.g. while 10 "doom_die" are held the purchase is refused.
					if (GameData.instance.GetInventoryAmount(this.itemsInfo[this.currentID].inAppCode) >= 10)
					{
						this.popup.ShowMessagePopUp("You can't have more than 10 items.");
					}
					else
					{
						// A result above zero means the item found a slot; zero or less means
						// there was no room.
						int itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
						if (itemCount > 0)
						{
							this.inventory.UpdateItems();
							GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
							Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
							this.popup.gameObject.SetActive(false);
						}
						else
						{
							this.popup.ShowMessagePopUp("You don't have enough space in your Inventory.");
						}
					}
				}
				else
				{
					int itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
					if(this.currentID == 11)
					{
						itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
						itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
						itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
						itemCount = GameData.instance.UpdateInventoryData(this.itemsInfo[this.currentID].sprite, false);
					}
					if (itemCount > 0)
					{
						this.inventory.UpdateItems();
						GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
						Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
						this.popup.gameObject.SetActive(false);
					}
					else
					{
						this.popup.ShowMessagePopUp("You don't have enough space in your Inventory.");
					}
				}
			}
			else if (this.itemsInfo[this.currentID].name == "HORROR IN CLAY")
			{
				// At most 10 can be held; the refusal reuses the inventory-space message.
				if (GameData.instance.horrorInClay >= 10)
				{
					this.popup.ShowMessagePopUp("You don't have enough space in your Inventory.");
				}
				else
				{
					GameData.instance.horrorInClay++;
					GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
					Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
					this.inventory.UpdateItems();
					this.popup.gameObject.SetActive(false);
				}
			}
			else if (this.itemsInfo[this.currentID].name == "SILVER KEY")
			{
				if (GameData.instance.silverKey >= 10)
				{
					this.popup.ShowMessagePopUp("You don't have enough space in your Inventory.");
				}
				else
				{
					GameData.instance.silverKey++;
					GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
					Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
					this.inventory.UpdateItems();
					this.popup.gameObject.SetActive(false);
				}
			}
			else if (this.itemsInfo[this.currentID].name == "5 SILVER KEYs")
			{
				// Only a full 10 blocks this pack. With 8 keys it adds 5, clamps 13 down to 10,
				// and still deducts the full 5000 stars.
				if (GameData.instance.silverKey >= 10)
				{
					this.popup.ShowMessagePopUp("You don't have enough space in your Inventory.");
				}
				else
				{
					GameData.instance.silverKey += 5;
					if (GameData.instance.silverKey > 10)
					{
						GameData.instance.silverKey = 10;
					}
					GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
					Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
					this.inventory.UpdateItems();
					this.popup.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Any type other than typeItem lands here. SetSale opens the pop-up only for item and
			// decorative entries, so in practice this is the decorative path.
			this.market.leftPanel.SetGear();
			// A result above zero means a free gear slot took the item.
			int gearAdded = GameData.instance.UpdateGearData(this.itemsInfo[this.currentID].sprite);
			if (gearAdded > 0)
			{
				GameData.instance.chaosStars -= this.itemsInfo[this.currentID].stars;
				this.gear.UpdateItems();
				Audio.GetInstance().audioManager.Play("sfx_SHOP_purchase");
				this.popup.gameObject.SetActive(false);
			}
			else
			{
				this.popup.ShowMessagePopUp("You don't have enough space in your Gear.");
			}
		}
		// Refreshes the star display after every outcome except the insufficient-stars return.
		this.market.UpdateStars();
	}

	/// <summary>
	/// Records the chosen index first, then routes by type. Items show the buy pop-up, in-app
	/// entries start a store purchase, and decorative entries show the pop-up only when none is
	/// owned. A null or unknown type does nothing beyond setting currentID.
	/// </summary>
	private void SetSale(int id)
	{
		this.currentID = id;
		string type = this.itemsInfo[id].type;
		if (type != null)
		{
			if (type == ItemData.TYPE_ITEM)
			{
				// Passes this object's DrapPanel component to the pop-up, along with the entry's
				// description, sprite and type.
				this.popup.ShowBuyPopUp(this.itemsInfo[id].description, this.itemsInfo[id].sprite, base.transform.GetComponent<DrapPanel>(), this.itemsInfo[id].type);
				GameData.ga.LogEvent("Shop_Buy", "TYPE_ITEM", this.itemsInfo[id].name, 1L);
				return;
			}
			if (type == ItemData.TYPE_IN_APP)
			{
				this.makePurchase(this.itemsInfo[id]);
				// The amount to credit is the first word of the name with commas removed, e.g.
				// "250,000 chaos stars" gives 250000; a name without a leading number makes
				// int.Parse throw.
				this.chaosBuyAmount = int.Parse(this.itemsInfo[id].name.Split(' ')[0].Replace(",", ""));
				GameData.ga.LogEvent("Shop_Buy", "TYPE_IN_APP", this.itemsInfo[id].name, 1L);
				return;
			}
			if (type != ItemData.TYPE_DECORATIVE)
			{
				return;
			}
			if (GameData.instance.GetGearAmount(this.itemsInfo[id].sprite) == 0)
			{
				this.popup.ShowBuyPopUp(this.itemsInfo[id].description, this.itemsInfo[id].sprite, base.transform.GetComponent<DrapPanel>(), this.itemsInfo[id].type);
				GameData.ga.LogEvent("Shop_Buy", "TYPE_DECORATIVE", this.itemsInfo[id].name, 1L);
				return;
			}
			this.popup.ShowMessagePopUp("Item already purchased.");
		}
	}

	/// <summary>
	/// Plays the tap sound, then requests the purchase by androidCode only when the Android store
	/// reports products; otherwise it shows an error alert.
	/// </summary>
	private void makePurchase(ItemData data)
	{
		Audio.GetInstance().audioManager.Play("sfx_TAP_SHOP_ITEM_TOOLTIP");
		if (GameData.androidBuy.hasProducts)
		{
			this.alert.ShowTextAlert("Loading...Please wait.");
			GameData.androidBuy.MakePurchase(data.androidCode);
		}
		else
		{
			this.alert.ShowTextAlert("PRODUCTS ERROR. Please, try again later.");
		}
	}

	private void OnClickBuy(GameObject bot)
	{
		// Clicks are ignored while the market is paused.
		if (!LevelData.market_pause)
		{
			string[] nameParts = bot.transform.name.Split(new char[]
			{
				'm'
			});
			// Takes the text between the first and second 'm' of the button name, e.g. "item3"
			// splits into "ite" and "3", giving id 2, HORROR IN CLAY.
			int id = int.Parse(nameParts[1]) - 1;
			this.SetSale(id);
		}
	}

	private void OnClickQuestion(GameObject bot)
	{
		Debug.Log("CLICK");
		// The index comes from the button's grandparent name, parsed the same way as in
		// OnClickBuy; this path does not check market_pause.
		string[] nameParts = bot.transform.parent.parent.name.Split(new char[]
		{
			'm'
		});
		int id = int.Parse(nameParts[1]) - 1;
		this.SetSale(id);
	}
}
