/*
 * Runs the title screen's popups and purchases. Start caches the panels and binds the volume bars.
 * A button click closes every popup and then opens one, disabling the play button's collider until
 * ClosePopUp. OnEnable creates an alert and subscribes to the Android billing events, which
 * OnDisable removes. A StoreKit purchase is checked by a web request whose reply decides whether
 * stars are granted and ads turned off; FixedUpdate keeps the unlock and restore UI hidden once
 * showAds is false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitlePopUps : MonoBehaviour {
	GameObject credits;
	GameObject sound;
	GameObject unlock;
	GameObject unlockBot;
	GameObject restore;
	List<StoreKitProduct> products = new List<StoreKitProduct>();
	UIScrollBar musicBar;
	UIScrollBar fxBar;
	public GameObject play;
	CameraVolume vCam;
	bool productsReceived;
	BoxCollider playCollider;
	GUIAlert alert;

	void Awake () {

	}

	/// <summary>
	/// OnEnable runs before Start, so the alert already exists here; play must be assigned in the
	/// editor.
	/// </summary>
	void Start () {
		credits = transform.Find("CreditPanel").gameObject;
		sound = transform.Find("SoundVolumePanel").gameObject;
		unlock = transform.Find("UnlockPanel").gameObject;
		unlockBot = transform.Find("unlock").gameObject;
		restore = transform.Find("restore").gameObject;

		musicBar = sound.transform.Find("music").GetComponent<UIScrollBar>();
		fxBar = sound.transform.Find("sound").GetComponent<UIScrollBar>();

		musicBar.scrollValue = GameData.instance.music / 100f;
		fxBar.scrollValue = GameData.instance.fx / 100f;
		playCollider = play.GetComponent<BoxCollider>();
		// These handlers are attached once and never removed.
		musicBar.onChange += OnChangeMusicSoundBar;
		fxBar.onChange += OnChangeMusicSoundBar;
		vCam = Camera.main.GetComponent<CameraVolume>();
		
		if(!GameData.instance.showAds){
			unlockBot.SetActive(false);
		}

		GameData.ga.LogScreen("Title Screen");
	}

	void OnChangeMusicSoundBar(UIScrollBar sb){
		Debug.Log("CHANCE "+sb.name);
		if(sb.name == "music"){
			GameData.instance.music = Mathf.RoundToInt(sb.scrollValue*100);
			vCam.ChangeCameraVolume();
		}
		else{
			GameData.instance.fx = Mathf.RoundToInt(sb.scrollValue*100);
		}
	}

	void OnClickButton(GameObject bot){
		credits.SetActive(false);
		sound.SetActive(false);
		unlock.SetActive(false);
		
		switch(bot.name){
		case "Credits":
			credits.SetActive(true);
			// With a popup open, the play button's collider is off so clicks cannot reach it
			// through the panel.
			playCollider.enabled = false;
			break;
		case "Cinematics":
			StartVideo();
			break;
		case "Sound_Volume":
			sound.SetActive(true);
			playCollider.enabled = false;
			break;
		case "unlock":
			unlock.SetActive(true);
			playCollider.enabled = false;
			Audio.GetInstance().audioManager.Play("sfx_UNLOCKPOPUP");
			break;
		}
	}

	void FixedUpdate(){
		// Polled every physics step, so a purchase callback that turns showAds off hides the
		// unlock and restore UI on the next step.
		if(!GameData.instance.showAds){
			unlock.SetActive(false);
			unlockBot.SetActive(false);
			restore.SetActive(false);
		}
	}

	void StartVideo(){
		Handheld.PlayFullScreenMovie ("trailer.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	}

	void ClosePopUp(){
		credits.SetActive(false);
		sound.SetActive(false);
		unlock.SetActive(false);
		playCollider.enabled = true;
		Audio.GetInstance().audioManager.Play("sfx_items_bounce_on_ground_ALSO_skip_and_close");
	}

	void OnClickRestore(){
		Debug.Log("RESTOREEEEEE");

		alert.ShowTextAlert("Restoring. Please wait.");

		// Restore is requested as a purchase of the ad-removal product, only once the billing
		// helper reports products; otherwise an error shows.
		if(GameData.androidBuy.hasProducts){
			GameData.androidBuy.MakePurchase("remove_ads_cthulhu");
		}else{
			alert.ShowTextAlert("There's been an error. Please try again later.");
		}

		GameData.ga.LogEvent("Event_Buy", "Restore", "Restore Title Screen", 1);
	}

	void OnEnable(){
		// Each enable creates a new alert instance from Resources.
		GameObject a = (GameObject)Instantiate(Resources.Load("Alert") as GameObject);
		alert = a.GetComponent<GUIAlert>();
		GameData.androidBuy.OnMakePurchaseOK +=  OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed  += OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed  += OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError  += OnAndroidError;
	}

	void OnAndroidMakePurchaseOK(string msn){
		alert.ShowTextAlert("Thanks for purchasing.");
		Debug.Log("OnAndroidMakePurchaseOK "+msn);
		// A successful Android purchase grants 5000 stars and turns off ads.
		GameData.instance.chaosStars += 5000;
		GameData.instance.showAds = false;
	}

	void OnAndroidProductListRequestFailed(string msn){
		Debug.Log("OnAndroidProductListRequestFailed "+msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	void OnAndroidProductUnlockBuyed(){
		Debug.Log("OnAndroidProductUnlockBuyed ");
		alert.ShowTextAlert("Thanks for Restoring.");
	}

	void OnAndroidError(string msn){
		Debug.Log("OnAndroidError "+msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}

	void OnRestoreTransactionsFailed(string obj){
		Debug.Log("OnRestoreTransactionsFailed "+obj);
		alert.ShowTextAlert("Restore purchases fail. Please try later.");
	}	

	void OnRestoreTransactionsFinished(){
		Debug.Log("OnRestoreTransactionsFinished ");
		alert.gameObject.SetActive(false);
	}	

	void OnPurchaseFailed( string obj ){
		Debug.Log("OnPurchaseFailed. Put an Alert");
		alert.ShowTextAlert("Purchase failed.");
	}

	void OnPurchaseCancelled( string obj ){
		Debug.Log("OnPurchaseCancelled. Put an Alert");
		alert.ShowTextAlert("Purchase canceled.");
	}

	void OnPurchaseSuccess( StoreKitTransaction obj ){
		Debug.Log("OnPurchaseSuccess.");
		Debug.Log("------------------------------------------");
		StartCoroutine(ValidateReceipt(obj));
	}

	IEnumerator ValidateReceipt(StoreKitTransaction storeKitTransaction){

		string url = "https://games.example/services/cthulhu/storekit/receipt/&encode="+storeKitTransaction.base64EncodedTransactionReceipt;

		WWW www = new WWW(url);

		Debug.Log("URL TO VALIDATE");
		// The request is polled once per frame until it completes.
		while(!www.isDone){
			yield return null;
		}

		// Stars are granted only when there is no error and the reply is exactly "1": the
		// product's own stars plus 5000, and ads are turned off. "-1" shows a plain error, and any
		// other reply is shown in brackets.
		if(www.isDone && string.IsNullOrEmpty(www.error)){
			if(www.text == "1"){
				GameData.instance.chaosStars += InAppCodes.getChaosStarsByProductId(storeKitTransaction.productIdentifier);
				alert.ShowTextAlert("Thanks for purchasing.");
				GameData.instance.chaosStars += 5000;
				GameData.instance.showAds = false;
			}else if(www.text == "-1"){
				alert.ShowTextAlert("Validation error.");
			}else{
				alert.ShowTextAlert("Validation error ["+www.text+"].");
			}
		}else{
			alert.ShowTextAlert("Validation Failed.");
		}

		yield return null;
	}

	void OnProductsListFailed(string obj){
		Debug.Log("Failed on receive product list. Put an Alert");
		alert.ShowTextAlert("Error. Please try again later.");
	}

	void OnDisable(){
		Debug.Log("DISABLE");
		GameData.androidBuy.OnMakePurchaseOK -=  OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed  -= OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed  -= OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError  -= OnAndroidError;
	}

	void OnProductsReceived( List<StoreKitProduct> allProducts ){
		Debug.Log( "received total products: " + allProducts.Count );
		productsReceived = true;

		// The list is replaced outright; makePurchase refuses to buy while it is empty.
		products = allProducts;
		Debug.Log( "received currencyCode: " + products[0].currencyCode );
		Debug.Log( "received ToString: " + products[0].ToString() );
	}

	/// <summary>
	/// Shows an alert and stops when no products are loaded or payments are not allowed; otherwise
	/// it requests one unit, and the outcome arrives later through callbacks rather than a return
	/// value.
	/// </summary>
	void makePurchase(ItemData data){
		if(products.Count == 0) {
			alert.ShowTextAlert("PRODUCTS ERROR. Please, try again later.");
			Debug.Log("NO PRODUCTS. PUT A FUCKING ALERT");
			return;
		}

		if(!StoreKitBinding.canMakePayments()){
			alert.ShowTextAlert("CANNOT MAKE PAYMENT. Please, try again later.");
			return;
		}

		Debug.Log("MAKING A PURCHASE. PUT A FUCKING LOADING.... "+data.inAppCode);
		alert.ShowTextAlert("Purchasing. Please wait.");
		StoreKitBinding.purchaseProduct(data.inAppCode, 1);


	}
}
