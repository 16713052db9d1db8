/*
 * Handles the unlock purchase on the title screen. Start asks GameData.androidBuy for products;
 * OnEnable creates an alert popup and subscribes to androidBuy's purchase events, and OnDisable
 * removes those handlers. OnClickBuy buys the remove_ads_cthulhu product only once products are
 * available and otherwise shows an error. The handlers taking StoreKit transactions and products
 * validate a receipt over HTTP and grant chaos stars when the server answers 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockPanel : MonoBehaviour {

	private bool productsReceived  = false;
	private List<StoreKitProduct> products = new List<StoreKitProduct>();
	
	public UILabel stars;
	private GUIAlert alert;
	
	void Start(){
		GameData.androidBuy.Request();
	}
	

	
	void OnClickBuy(){
		Audio.GetInstance().audioManager.Play("sfx_MEOWCHIME");
		// hasProducts reflects the Request made in Start; without products the click only shows an
		// error, and the event is logged either way.
		if(GameData.androidBuy.hasProducts){
			GameData.androidBuy.MakePurchase("remove_ads_cthulhu");	
		}else{
			alert.ShowTextAlert("There's been an error. Please try again later.");
		}
		
		GameData.ga.LogEvent("Event_Buy","Unlock","Unlock Title Screen",1);
	}
	
	void OnEnable () {
		// Each enable instantiates another Alert object from Resources.
		GameObject alertObj = Instantiate(Resources.Load("Alert") as GameObject) as GameObject;
		alert = alertObj.GetComponent<GUIAlert>();
		

		// Every += here has a matching -= in OnDisable, so handlers are not added twice when the
		// panel is shown again.
		GameData.androidBuy.OnMakePurchaseOK += OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed += OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed += OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError += OnAndroidError;
	}
	
	void OnAndroidMakePurchaseOK(string msn){
		alert.ShowTextAlert("Thanks for purchasing.");
		Debug.Log("OnAndroidMakePurchaseOK "+msn);
		// A successful Android purchase adds 5000 chaos stars and turns ads off.
		GameData.instance.chaosStars += 5000;
		GameData.instance.showAds = false;
	}
	
	void OnAndroidProductListRequestFailed(string msn){
		Debug.Log("OnAndroidProductListRequestFailed "+msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}
	
	void OnAndroidProductUnlockBuyed(){
		Debug.Log("OnAndroidProductUnlockBuyed ");
		alert.ShowTextAlert("Thanks for Buying.");
	}
	
	void OnAndroidError(string msn){
		Debug.Log("OnAndroidError "+msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}
	
	void OnPurchaseFailed( string obj ){
		Debug.Log("OnPurchaseFailed. Put an Alert");
		
		alert.ShowTextAlert("Purchase failed.");
	}
	
	void OnPurchaseCancelled( string obj ){
		Debug.Log("OnPurchaseCancelled. Put an Alert");
		alert.ShowTextAlert("Purchase canceled.");
	}
	
	void OnPurchaseSuccess(StoreKitTransaction obj){
		Debug.Log("OnPurchaseSuccess.");
		Debug.Log(obj.base64EncodedTransactionReceipt);
		Debug.Log("------------------------------------------");
		
		// Validation runs as a coroutine so frames keep going while the request is pending.
		StartCoroutine(ValidateReceipt(obj));
	}
	
	IEnumerator ValidateReceipt(StoreKitTransaction storeKitTransaction){
		string url = "http://games.example/services/cthulhu/storekit/receipt/&encode="+storeKitTransaction.base64EncodedTransactionReceipt;
		WWW www = new WWW(url);
		
		Debug.Log("URL TO VALIDATE");
		Debug.Log(url);
		// Yields one frame at a time until the request finishes.
		while(!www.isDone){
			yield return null;
		}
		
		// The server reply decides: 1 grants the product's stars plus 5000, re-enables the play
		// button's collider and turns ads off; -1 or any other text shows a validation error, the
		// latter including the text; a network error shows Validation Failed.
		if( www.isDone && string.IsNullOrEmpty(www.error) ){
			if(www.text == "1"){
				//VALID
				GameData.instance.chaosStars += InAppCodes.getChaosStarsByProductId( storeKitTransaction.productIdentifier );
				alert.ShowTextAlert("Thanks for purchasing.");
				transform.parent.GetComponent<TitlePopUps>().play.GetComponent<BoxCollider>().enabled = true;
				GameData.instance.chaosStars += 5000;
				GameData.instance.showAds = false;
			}else if(  www.text == "-1"){
				//INVALID
				alert.ShowTextAlert("Validation error.");
			}else{
				alert.ShowTextAlert("Validation error ["+www.text+"].");
			}
		}else{
			alert.ShowTextAlert("Validation Failed.");
		}
		yield return null;
	}
	
	void OnProductsListFailed( string obj ) {
		Debug.Log("Failed on receive product list. Put an Alert");
		alert.ShowTextAlert("Error. Please try again later.");
	}
	
	void OnDisable () {
		Debug.Log("DISABLE");
		GameData.androidBuy.OnMakePurchaseOK -= OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed -= OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed -= OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError -= OnAndroidError;
	}
	
	void OnProductsReceived( List<StoreKitProduct> allProducts )
	{
		Debug.Log( "received total products: " + allProducts.Count );
		
		productsReceived = true;
		products = allProducts;
	}

	void makePurchase(ItemData data){
		
		// Refuses to buy until OnProductsReceived has stored a non-empty list, then checks the
		// device can pay.
		if( products.Count == 0 ){
			alert.ShowTextAlert("PRODUCTS ERROR. Please, try again later.");
			Debug.Log("NO PRODUCTS. PUT A FUCKING ALERT");
			return;
		}
		
		if( !StoreKitBinding.canMakePayments() ) {
			alert.ShowTextAlert("CANNOT MAKE PAYMENT. Please, try again later.");
			return;
		} 
		Debug.Log("MAKING A PURCHASE. PUT A FUCKING LOADING.... "+data.inAppCode);
		
		alert.ShowTextAlert("Purchasing. Please wait.");
		// Requests quantity 1 of data.inAppCode.
		StoreKitBinding.purchaseProduct( data.inAppCode, 1 );
	}
	
}
