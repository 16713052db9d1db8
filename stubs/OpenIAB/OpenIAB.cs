// Stand-in for the OpenIAB in-app billing plugin (no store on this machine): a store that takes no payments.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING = 0 }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT = 2 }

	public class Options
	{
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public int checkInventoryTimeoutMs;
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
		public string[] availableStoreNames;
		public string[] prefferedStoreNames;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play"; }

	public class Purchase
	{
		public string Sku { get; private set; }

		public Purchase (string sku) { Sku = sku; }
	}

	public class SkuDetails
	{
		public string Sku { get; private set; }
		/// <summary>Price as shown to the player, with the currency sign.</summary>
		public string Price { get; private set; }
		/// <summary>Price as a plain number.</summary>
		public string PriceValue { get; private set; }

		public SkuDetails (string sku, string price, string priceValue)
		{
			Sku = sku;
			Price = price;
			PriceValue = priceValue;
		}
	}

	public class Inventory
	{
		List<SkuDetails> mSkus = new List<SkuDetails>();
		Dictionary<string, Purchase> mPurchases = new Dictionary<string, Purchase>();

		public Inventory (List<SkuDetails> skus, List<Purchase> purchases)
		{
			mSkus.AddRange(skus);
			foreach (Purchase p in purchases) mPurchases[p.Sku] = p;
		}

		public List<SkuDetails> GetAllAvailableSkus () { return new List<SkuDetails>(mSkus); }

		public bool HasPurchase (string sku) { return sku != null && mPurchases.ContainsKey(sku); }

		public Purchase GetPurchase (string sku)
		{
			Purchase p;
			return (sku != null && mPurchases.TryGetValue(sku, out p)) ? p : null;
		}
	}

	public class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported () { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded (Inventory inv) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inv); }
		internal static void RaisePurchaseSucceeded (Purchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void RaisePurchaseFailed (int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
		internal static void RaiseConsumeSucceeded (Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void RaiseConsumeFailed (string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	/// <summary>
	/// The billing calls. Nothing is ever paid: a purchase always fails, and only a test's own call
	/// (TestCompletePurchase / TestSetOwned) can make a product owned.
	/// </summary>
	public class OpenIAB
	{
		// Result code sent with a failed purchase (the store's generic error).
		const int NOT_PAID_ERROR = 6;

		// The stand-in store's price list (plain number); unknown SKUs cost 0.99.
		static readonly Dictionary<string, string> mPrices = new Dictionary<string, string>
		{
			{ "small_stars_chest_cthulhu", "0.99" },
			{ "medium_stars_chest_cthulhu", "1.99" },
			{ "large_stars_chest_cthulhu", "4.99" },
			{ "remove_ads_cthulhu", "2.99" },
		};

		static Dictionary<string, string> mSkuMap = new Dictionary<string, string>();
		static Dictionary<string, Purchase> mOwned = new Dictionary<string, Purchase>();

		public static void mapSku (string sku, string storeName, string storeSku)
		{
			mSkuMap[storeName + "/" + sku] = storeSku;
		}

		public static void init (Options options)
		{
			Debug.Log("OpenIAB stand-in: billing supported (no payments are taken)");
			OpenIABEventManager.RaiseBillingSupported();
		}

		/// <summary>
		/// Answers with the details of every SKU asked for and the products the store holds as owned.
		/// </summary>
		public static void queryInventory (string[] inAppSkus)
		{
			List<SkuDetails> skus = new List<SkuDetails>();

			if (inAppSkus != null)
			{
				foreach (string sku in inAppSkus)
				{
					string value;
					if (!mPrices.TryGetValue(sku, out value)) value = "0.99";
					skus.Add(new SkuDetails(sku, "$" + value, value));
				}
			}
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(skus, new List<Purchase>(mOwned.Values)));
		}

		public static void purchaseProduct (string sku, string developerPayload = "")
		{
			OpenIABEventManager.RaisePurchaseFailed(NOT_PAID_ERROR, "Purchase of " + sku + " failed: not paid (this store takes no payments)");
		}

		public static void consumeProduct (Purchase purchase)
		{
			if (purchase == null || !mOwned.ContainsKey(purchase.Sku))
			{
				OpenIABEventManager.RaiseConsumeFailed("Consume failed: " + (purchase != null ? purchase.Sku : "null") + " is not owned");
				return;
			}
			mOwned.Remove(purchase.Sku);
			OpenIABEventManager.RaiseConsumeSucceeded(purchase);
		}

		/// <summary>
		/// Test hook: the product counts as paid; it becomes owned and purchaseSucceededEvent is raised.
		/// </summary>
		public static void TestCompletePurchase (string sku)
		{
			Purchase p = new Purchase(sku);
			mOwned[sku] = p;
			OpenIABEventManager.RaisePurchaseSucceeded(p);
		}

		/// <summary>
		/// Test hook: the product is owned from an earlier purchase (no event).
		/// </summary>
		public static void TestSetOwned (string sku)
		{
			mOwned[sku] = new Purchase(sku);
		}
	}
}
