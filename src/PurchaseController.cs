/*
 * Singleton that wraps OpenIAB billing for three gem packs. Start keeps the first instance across
 * scene loads and destroys any later one. It maps each SKU to the same id on the iOS, Google Play
 * and Windows Phone 8 stores, subscribes to OpenIABEventManager events, and calls Process after
 * 0.5 seconds to initialise billing. A billing-supported event marks the controller ready and
 * queries inventory. Purchase results and owned gem packs are passed to onPurchaseEvent, with true
 * for success and false for a failed purchase.
 */
using UnityEngine;

[RequireComponent(typeof(OpenIABEventManager))]

public class PurchaseController : MonoBehaviour
{
	public const string SKU_SMALLPACK = "small_gem_pack";
	public const string SKU_MEDIUMPACK = "medium_gem_pack";
	public const string SKU_BIGPACK = "big_gem_pack";
	
	public delegate void OnPurchaseEvent(bool doPurchase);
	
	public static PurchaseController instance;
	
	private bool ready = false;
	public OnPurchaseEvent onPurchaseEvent;

	/// <summary>
	/// Stays false until the singleton exists and billing has been reported as supported.
	/// </summary>
	public static bool IsReady
	{
		get
		{
			if (instance == null) return false;
			return instance.ready;
		}
	}
	
	void OnEnable()
	{
		// Only the singleton subscribes. On the first enable, instance is still unset, so Start
		// calls OnEnable again after assigning it.
		if (instance != this) return;
		OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
	}

	void OnDisable()
	{
		if (instance != this) return;
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
	}
	
	void Start()
	{
		DontDestroyOnLoad(this);
		
		if (instance != null)
		{
			Destroy(this.gameObject);
            return; 
        } 		
		instance = this;

		// map in-app identifiers to local product identifiers (APP STORE ADD BECUASE DIF ID)
		MapSku(SKU_SMALLPACK, SKU_SMALLPACK);
		MapSku(SKU_MEDIUMPACK, SKU_MEDIUMPACK);
		MapSku(SKU_BIGPACK, SKU_BIGPACK);

		//Invoke process
		OnEnable();
		Invoke("Process", 0.5f);
	}

	private void MapSku(string internalSku, string storeSku)
	{
		OnePF.OpenIAB.mapSku(internalSku, OnePF.OpenIAB_iOS.STORE, storeSku);
		OnePF.OpenIAB.mapSku(internalSku, OnePF.OpenIAB_Android.STORE_GOOGLE, storeSku);
		OnePF.OpenIAB.mapSku(internalSku, OnePF.OpenIAB_WP8.STORE, storeSku);
	}

	public void Process()
	{
		if (instance != this) return;
		Debug.Log("Initing...");

		OnePF.Options opt = new OnePF.Options();
		// Init waits up to 10 000 ms for inventory checks and 5 000 ms for store discovery.
		// Inventory is not checked during init; it is queried once billing is supported.
		opt.checkInventoryTimeoutMs = 10 * 1000;
		opt.discoveryTimeoutMs = 5 * 1000;

		opt.checkInventory = false;
		opt.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;

		OnePF.OpenIAB.init(opt);
	}

	public void PurchaseRequest(string purchaseSKU)
	{
		// Does nothing until billing is ready, so a request made earlier is dropped with no
		// callback.
		if(instance.ready)
		{
			Debug.Log("Purchasing... " + purchaseSKU);
			OnePF.OpenIAB.purchaseProduct(purchaseSKU, string.Empty);
		}
	}
	
	public void QueryInventory()
	{
	}
	
	private void OnBillingSupportedEvent()
	{
		ready = true;
		OnePF.OpenIAB.queryInventory(); //can now purchase
		Debug.Log("Billing ok...");
	}

	private void OnBillingNotSupportedEvent(string obj)
	{
		Debug.Log("Not supported billing: "+obj.ToString());
	}

	public void OnQueryInventorySucceededEvent(OnePF.Inventory obj)
	{
		// Each owned gem pack SKU fires onPurchaseEvent(true) once, and any other SKU is only
		// logged.
		foreach (string sku in obj.GetAllOwnedSkus())
		{
			Debug.Log("Purchased product: " + sku.ToString());
			switch(sku)
			{
				case SKU_SMALLPACK:
					if(onPurchaseEvent!= null)
						onPurchaseEvent(true);
				break;
				
				case SKU_MEDIUMPACK:
					if(onPurchaseEvent!= null)
						onPurchaseEvent(true);
				break;
				
				case SKU_BIGPACK:
					if(onPurchaseEvent!= null)
						onPurchaseEvent(true);
				break;
			}
		}
	}

	public void OnQueryInventoryFailedEvent(string obj)
	{
		Debug.Log("Error querying inventory "+obj.ToString());
	}

	public void OnPurchaseSucceededEvent(OnePF.Purchase obj)
	{
		Debug.Log("Purchased " + obj.Sku.ToString());
		
        // The purchase is consumed so the same gem pack can be bought again, and then listeners
        // are told it succeeded.
        OnePF.OpenIAB.consumeProduct(obj);

		if(onPurchaseEvent!= null)
			onPurchaseEvent(true);
	}

	public void OnPurchaseFailedEvent(int obj1, string obj2)
	{
		Debug.Log("Not bought " + obj2.ToString() + " ("+obj1.ToString()+")");
		
		if(onPurchaseEvent!= null)
			onPurchaseEvent(false);
	}
}
