/*
 * Runs the chaos-star shop. A button name picks a product code and star amount, and makePurchase
 * checks the StoreKit product list and payment permission before starting a purchase. Android
 * results arrive through GameData.androidBuy events, subscribed in OnEnable and removed in
 * OnDisable, and credit chaosBuyAmount directly. A StoreKit success is credited only after
 * ValidateReceipt gets "1" back from the validation service. All outcomes are reported through a
 * GUIAlert created on enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuyCircles : MonoBehaviour
{
	/// <summary>
	/// The list stays empty until OnProductsReceived replaces it, and while it is empty
	/// makePurchase refuses to buy.
	/// </summary>
	private List<StoreKitProduct> products = new List<StoreKitProduct>();

	private bool productsReceived;

	public UILabel stars;

	private GUIAlert alert;

	private int chaosBuyAmount;

	private static Dictionary<string, int> gt;

	private void Start()
	{
		GameData.androidBuy.Request();
	}

	private void OnEnable()
	{
		// A new alert is instantiated on every enable, and the handlers below report through the
		// latest one.
		GameObject alertObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Alert") as GameObject);
		this.alert = alertObject.GetComponent<GUIAlert>();
		// Each handler registered here is removed in OnDisable. The removal matches because
		// delegate equality compares target and method, not the delegate instance.
		GameData.androidBuy.OnMakePurchaseOK += new Action<string>(this.OnAndroidMakePurchaseOK);
		GameData.androidBuy.OnProductListRequestFailed += new Action<string>(this.OnAndroidProductListRequestFailed);
		GameData.androidBuy.OnProductUnlockBuyed += new Action(this.OnAndroidProductUnlockBuyed);
		GameData.androidBuy.OnError += new Action<string>(this.OnAndroidError);
	}

	private void OnAndroidMakePurchaseOK(string msn)
	{
		GameData instance = GameData.instance;
		// Credits the amount stored by the last button press: 10000, 50000 or 250000 stars.
		instance.chaosStars += this.chaosBuyAmount;
		this.alert.ShowTextAlert("Thanks for purchasing.");
	}

	private void OnAndroidProductListRequestFailed(string msn)
	{
		UnityEngine.Debug.Log("OnAndroidProductListRequestFailed " + msn);
		this.alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	private void OnAndroidProductUnlockBuyed()
	{
		UnityEngine.Debug.Log("OnAndroidProductUnlockBuyed ");
		this.alert.ShowTextAlert("Thanks for Buying.");
	}

	private void OnAndroidError(string msn)
	{
		UnityEngine.Debug.Log("OnAndroidError " + msn);
		this.alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	private void OnPurchaseFailed(string obj)
	{
		UnityEngine.Debug.Log("OnPurchaseFailed. Put an Alert");
		this.alert.ShowTextAlert("Purchase failed.");
	}

	private void OnPurchaseCancelled(string obj)
	{
		UnityEngine.Debug.Log("OnPurchaseCancelled. Put an Alert");
		this.alert.ShowTextAlert("Purchase canceled.");
	}

	private void OnPurchaseSuccess(StoreKitTransaction obj)
	{
		UnityEngine.Debug.Log("OnPurchaseSuccess.");
		UnityEngine.Debug.Log(obj.base64EncodedTransactionReceipt);
		UnityEngine.Debug.Log("------------------------------------------");
		base.StartCoroutine(this.ValidateReceipt(obj));
	}

	/// <summary>
	/// Sends the base64 receipt in the query string and polls once per frame until the request is
	/// done. A request error shows a failure. A body of "1" credits the stars mapped to the product
	/// code and refreshes the label. A body of "-1" reports a validation error, and any other body
	/// is echoed inside the error text.
	/// </summary>
	private IEnumerator ValidateReceipt(StoreKitTransaction storeKitTransaction)
	{
		string url = "http://games.example/services/cthulhu/storekit/receipt/&encode=" + storeKitTransaction.base64EncodedTransactionReceipt;
		WWW www = new WWW(url);
		UnityEngine.Debug.Log("URL TO VALIDATE");
		UnityEngine.Debug.Log(url);
		while (!www.isDone)
		{
			yield return null;
		}
		if (!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			this.alert.ShowTextAlert("Validation Failed.");
		}
		else if (www.text == "1")
		{
			GameData gameData = GameData.instance;
			gameData.chaosStars += InAppCodes.getChaosStarsByProductId(storeKitTransaction.productIdentifier);
			this.alert.ShowTextAlert("Thanks for purchasing.");
			this.stars.text = GameData.instance.chaosStars.ToString();
		}
		else if (www.text == "-1")
		{
			this.alert.ShowTextAlert("Validation error.");
		}
		else
		{
			this.alert.ShowTextAlert("Validation error [" + www.text + "].");
		}
		yield return null;
		yield break;
	}

	private void OnProductsListFailed(string obj)
	{
		UnityEngine.Debug.Log("Failed on receive product list. Put an Alert");
		this.alert.ShowTextAlert("Error. Please try again later.");
	}

	private void OnDisable()
	{
		UnityEngine.Debug.Log("DISABLE");
		GameData.androidBuy.OnMakePurchaseOK -= new Action<string>(this.OnAndroidMakePurchaseOK);
		GameData.androidBuy.OnProductListRequestFailed -= new Action<string>(this.OnAndroidProductListRequestFailed);
		GameData.androidBuy.OnProductUnlockBuyed -= new Action(this.OnAndroidProductUnlockBuyed);
		GameData.androidBuy.OnError -= new Action<string>(this.OnAndroidError);
	}

	private void OnProductsReceived(List<StoreKitProduct> allProducts)
	{
		UnityEngine.Debug.Log("received total products: " + allProducts.Count);
		// Stores the list for makePurchase, which only checks that the list's count is above zero.
		this.productsReceived = true;
		this.products = allProducts;
	}

	private void makePurchase(ItemData data)
	{
		if (this.products.Count == 0)
		{
			this.alert.ShowTextAlert("PRODUCTS ERROR. Please, try again later.");
			UnityEngine.Debug.Log("NO PRODUCTS. PUT A FUCKING ALERT");
		}
		else if (!StoreKitBinding.canMakePayments())
		{
			this.alert.ShowTextAlert("CANNOT MAKE PAYMENT. Please, try again later.");
		}
		else
		{
			UnityEngine.Debug.Log("MAKING A PURCHASE. PUT A FUCKING LOADING.... " + data.inAppCode);
			this.alert.ShowLoadingAlert();
			StoreKitBinding.purchaseProduct(data.inAppCode, 1);
		}
	}

	private void OnClickButton(GameObject bot)
	{
		string buttonName = bot.name;
		if (buttonName != null)
		{
			if (buttonName == "buy1")
			{
				// makePurchase runs first and the star amount is stored afterwards;
				// OnAndroidMakePurchaseOK reads the amount when it fires.
				this.makePurchase(new ItemData("10,000 chaos stars", "buy", 0, "stars1", "typeInApp", InAppCodes.small_stars_chest, string.Empty));
				this.chaosBuyAmount = 10000;
				return;
			}
			if (buttonName == "buy2")
			{
				this.makePurchase(new ItemData("10,000 chaos stars", "buy", 0, "stars2", "typeInApp", InAppCodes.medium_stars_chest, string.Empty));
				this.chaosBuyAmount = 50000;
				return;
			}
			// Any button name other than buy1, buy2 or buy3 does nothing.
			if (buttonName != "buy3")
			{
				return;
			}
			this.makePurchase(new ItemData("10,000 chaos stars", "buy", 0, "stars3", "typeInApp", InAppCodes.large_stars_chest, string.Empty));
			this.chaosBuyAmount = 250000;
		}
	}
}
