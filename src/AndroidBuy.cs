/*
 * Wraps the OpenIAB in-app billing library for the Google store and turns its events into this
 * component's Action callbacks. Start subscribes to the OpenIAB events, maps four SKUs, then
 * initializes billing. Once billing is reported as supported, the inventory is queried for those
 * SKUs. A successful query caches the inventory, sets hasProducts and publishes a StoreKitProduct
 * list built from the available SKUs, then fires OnProductUnlockBuyed if the unlock SKU is owned.
 * Request replays that publication from the cached inventory, and MakePurchase starts a purchase.
 * Bought star chests are then consumed so they can be bought again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

public class AndroidBuy : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// The three star-chest SKUs are consumed after purchase. SKU_UNLOCK is not, so it stays in the
    /// inventory, which is how OnProductUnlockBuyed is detected.
    /// </summary>
    public const string SKU_1K = "small_stars_chest_cthulhu";
    public const string SKU_2K = "medium_stars_chest_cthulhu";
    public const string SKU_3K = "large_stars_chest_cthulhu";
    public const string SKU_UNLOCK = "remove_ads_cthulhu";
    #endregion

    #region Public Events
    /// <summary>
    /// Any of these callbacks may be left null, because each one is checked before it is raised.
    /// OnMakePurchaseOK receives the purchased SKU.
    /// </summary>
    public Action<string> OnMakePurchaseOK;
    public Action<List<StoreKitProduct>> OnProductListReceived;
    public Action<string> OnProductListRequestFailed;
    public Action<string> OnError;
    public Action OnProductUnlockBuyed;  
    #endregion

    #region Public Properties
    /// <summary>
    /// Set to true by the last query or Request replay that had a non-null inventory, and to false
    /// otherwise.
    /// </summary>
    public bool hasProducts = false;
    #endregion

    #region Private Properties
    private List<StoreKitProduct> storeKitProductList;
    /// <summary>
    /// Set only when billing is reported supported. Until then Request does nothing.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// Inventory from the last successful query, reused by Request and by MakePurchase's log line.
    /// </summary>
    private OnePF.Inventory _inventory;
    #endregion

    #region Mono Methods

    #region Event management
    private void AddEvents() {
        OpenIABEventManager.billingSupportedEvent += BillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
    }

    /// <summary>
    /// Detaches the same eight handlers that AddEvents attaches.
    /// </summary>
    private void RemoveEvents() {
        OpenIABEventManager.billingSupportedEvent -= BillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
    }  
    #endregion

    private void Start() {
      Debug.Log("AndroidBuy.Start()");
      // Handlers are attached before Initialize, so the billing events that follow init have a
      // listener.
      AddEvents();
		  // Each SKU is mapped to the same name for the Google store.
		  OpenIAB.mapSku(SKU_1K, OpenIAB_Android.STORE_GOOGLE, SKU_1K);
		  OpenIAB.mapSku(SKU_2K, OpenIAB_Android.STORE_GOOGLE, SKU_2K);
		  OpenIAB.mapSku(SKU_3K, OpenIAB_Android.STORE_GOOGLE, SKU_3K);
      OpenIAB.mapSku(SKU_UNLOCK, OpenIAB_Android.STORE_GOOGLE, SKU_UNLOCK);


      Initialize();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Republishes the product list and unlock state from the cached inventory without a new store
    /// query.
    /// </summary>
    public void Request() {
      if (_isInitialized)
        SetInventory();
    }
    #endregion

    #region Private Methods
    private void Initialize(){
      string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        var options = new Options();
        // The timeouts are 20 s for checking inventory and 10 s for store discovery. Inventory is
        // not checked during init, because it is queried explicitly once billing is supported.
        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
        options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, key }};
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        OpenIAB.init(options);
    }

    private void SettingInventory() {
      // Request complete list of products
		  OpenIAB.queryInventory( new [] { SKU_1K, SKU_2K, SKU_3K, SKU_UNLOCK } );      
    }

    private void BillingSupportedEvent () {
      _isInitialized = true;
      Debug.Log("BillingSupportedEvent");
      // This query is what eventually fills the cache, sets hasProducts and publishes the
      // products.
      SettingInventory();
    }  
    
    private void BillingNotSupportedEvent (string error) {
      Debug.Log("BillingNotSupportedEvent: " + error);
      string message = error;      
      if (OnError != null)
         OnError(message);
    }

    private void QueryInventorySucceededEvent(OnePF.Inventory inventory) {
      Debug.Log("QueryInventorySucceededEvent: " + inventory);
      // A null inventory clears hasProducts and returns without raising any callback.
      if (inventory != null) {
        _inventory = inventory;
        this.hasProducts = true;
      } else {
        this.hasProducts = false;
        return;
      }

        

      List<SkuDetails> availableSkus = inventory.GetAllAvailableSkus();
      storeKitProductList = new List<StoreKitProduct>();

      for (int i = 0; i < availableSkus.Count; i++)
      {
        var product = new StoreKitProduct();
        var inventoryProducto = availableSkus[i];

        // Sku becomes the identifier, PriceValue the numeric price and Price the display string.
        product.productIdentifier = inventoryProducto.Sku;
        product.price = inventoryProducto.PriceValue;
        product.formattedPrice = inventoryProducto.Price;

        storeKitProductList.Add(product);
      }

      if (OnProductListReceived != null)
          OnProductListReceived(storeKitProductList);


      // Runs on every successful query and every Request replay, so listeners may receive this
      // more than once.
      if (_inventory.HasPurchase(SKU_UNLOCK) && OnProductUnlockBuyed != null)
        OnProductUnlockBuyed();
    }   
        
    /// <summary>
    /// Feeds the cached inventory back through the success handler. If nothing is cached yet, this
    /// only clears hasProducts.
    /// </summary>
    private void SetInventory() {
      QueryInventorySucceededEvent(_inventory);
    }

    private void QueryInventoryFailedEvent (string error) {
      Debug.Log("QueryInventoryFailedEvent: " + error);
      string message = error;  
      if (OnProductListRequestFailed != null)
          OnProductListRequestFailed(message);
    }

    private void PurchaseSucceededEvent (Purchase purchase) {
      Debug.Log("+++<<< PurchaseSucceededEvent: +++<<< " + purchase);
      Debug.Log("+++<<< PurchaseSucceededEvent: +++<<< " + purchase.Sku);
      // Fires for every purchased SKU before any consumption, so listeners grant star chests as
      // well as the unlock.
      if (OnMakePurchaseOK != null)
          OnMakePurchaseOK(purchase.Sku);
      // For example, buying SKU_2K raises OnMakePurchaseOK and is then consumed, while SKU_UNLOCK
      // skips this block and stays owned.
      if (
          purchase.Sku == SKU_1K || purchase.Sku == SKU_2K || purchase.Sku == SKU_3K
          )
      {
         Debug.Log("==== OpenIAB.consumeProduct ==== " + purchase.Sku);
			   OpenIAB.consumeProduct(purchase);
      }
      
    }

    private void PurchaseFailedEvent (int errorCode, string errorMessage) {
        Debug.Log("PurchaseFailedEvent.errorCode: " + errorCode );
        Debug.Log("PurchaseFailedEvent.errorMessage: " + errorMessage );
        string message = string.Empty;
        if (errorCode == -1005)
            message = errorMessage;
        else            
            message = errorMessage;

        // OnError carries the library's message for failed purchases and also for unsupported
        // billing.
        if (OnError != null)
            OnError(message);
    }

    /// <summary>
    /// Consumption results are only logged, and no callback is raised.
    /// </summary>
    private void ConsumePurchaseSucceededEvent (Purchase purchase) {
        Debug.Log("++++++++ ConsumePurchaseSucceededEvent +++++++++ " + purchase.Sku);
    }

    private void ConsumePurchaseFailedEvent(string error) {
        Debug.Log("++++++++ ConsumePurchaseFailedEvent.error +++++++++ " + error);
    }

    public void MakePurchase(string inAppCode) {        
        Debug.Log("_MakePurchase: " + inAppCode);
        Debug.Log("_inventory.HasPurchase (" + inAppCode + ") /// Has purchase: " + _inventory.HasPurchase(inAppCode));
        Debug.Log("OpenIAB.purchaseProduct: " + inAppCode);
          // The second argument is an empty string. The outcome arrives later through
          // PurchaseSucceededEvent or PurchaseFailedEvent.
          OpenIAB.purchaseProduct(inAppCode, string.Empty);

    }
    #endregion
}
