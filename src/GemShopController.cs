/*
 * Sells three gem packs through the in-app purchase controller found by the IAPManager tag. A
 * click picks the pack from the button object's name, records it in purchaseType, registers
 * OnCompleteTransaction as the purchase listener and sends the product id. On a successful result,
 * the matching gem amount is added to the saved GemPoints and the currency labels are refreshed.
 */
using UnityEngine;

public class GemShopController : ShopController {

	public const int gemAmountPack1 	= 500;
	public const int gemAmountPack2 	= 3000; 
	public const int gemAmountPack3 	= 8000;
	public const float pack1Cost		= 0.99f;
	public const float pack2Cost		= 2.99f;
	public const float pack3Cost		= 5.99f;
	
	public UILabel lbl_option1Cost;
	public UILabel lbl_option2Cost;
	public UILabel lbl_option3Cost;
	public UILabel lbl_option1Amount;
	public UILabel lbl_option2Amount;
	public UILabel lbl_option3Amount;
	public UILabel lbl_trapGem;		// refreshable to others shops
	public UILabel lbl_consumableGem;	// refreshable to others shops
	
	public GameObject mainContent;		// content that can be deactivate after buy
	public UILabel messages;	 		// messages after buy

	
	/// <summary>
	/// Hidden from the Inspector because these are found or set at run time.
	/// </summary>
	[HideInInspector]
	public PurchaseController purchaseController;
	[HideInInspector]
	public PackType purchaseType;
	
	
	public enum PackType : int {
		SMALL_PACK 		= 0,
		MEDIUM_PACK		= 1,
		BIG_PACK		= 2
	}
	
	void Awake () {
		purchaseController = GameObject.FindGameObjectWithTag ("IAPManager").GetComponent<PurchaseController>();
	}
	
	void Start () {
		lbl_option1Amount.text 	= gemAmountPack1.ToString() + " GEMS";
		lbl_option2Amount.text 	= gemAmountPack2.ToString() + " GEMS";
		lbl_option3Amount.text 	= gemAmountPack3.ToString() + " GEMS";
		// Displayed prices come from these constants, not from the purchase controller.
		lbl_option1Cost.text 	= "$" + pack1Cost.ToString();
		lbl_option2Cost.text 	= "$" + pack2Cost.ToString();
		lbl_option3Cost.text 	= "$" + pack3Cost.ToString();
	}
	
	public void OnClickBuyGem (GameObject pack) {
		// Unknown names are only logged, so no purchase starts and purchaseType keeps its old
		// value.
		switch (pack.name) {
		case "Gems_SmallPack":
			purchaseType = PackType.SMALL_PACK;
			Debug.Log (purchaseType);
			// Assignment replaces any earlier listener on the purchase controller rather than
			// adding to it.
			purchaseController.onPurchaseEvent 	= new PurchaseController.OnPurchaseEvent(OnCompleteTransaction);
			purchaseController.PurchaseRequest ("small_gem_pack");
			break;
		case "Gems_MediumPack":
			purchaseType = PackType.MEDIUM_PACK;
			Debug.Log (purchaseType);
			purchaseController.onPurchaseEvent 	= new PurchaseController.OnPurchaseEvent(OnCompleteTransaction);
			purchaseController.PurchaseRequest ("medium_gem_pack");
			break;
		case "Gems_BigPack":
			purchaseType = PackType.BIG_PACK;
			Debug.Log (purchaseType);
			purchaseController.onPurchaseEvent 	= new PurchaseController.OnPurchaseEvent(OnCompleteTransaction);
			purchaseController.PurchaseRequest ("big_gem_pack");
			break;
		default:
			Debug.Log ("The pack name is (Unknown): " + pack.name);
			break;			
		}
	}
	
	public void OnCompleteTransaction (bool purchased) {
		if (purchased) {
			// The pack credited is whatever purchaseType holds when the result arrives, so it
			// follows the last click.
			switch (purchaseType) {
			case PackType.SMALL_PACK:
				Debug.Log ("Transaction complete: " + PackType.SMALL_PACK.ToString());
				AddGem(gemAmountPack1);
				break;
			case PackType.MEDIUM_PACK:
				Debug.Log ("Transaction complete: " + PackType.MEDIUM_PACK.ToString());
				AddGem(gemAmountPack2);
				break;
			case PackType.BIG_PACK:
				Debug.Log ("Transaction complete: " + PackType.BIG_PACK.ToString());
				AddGem(gemAmountPack3);
				break;
			}
		} else {
			Debug.Log ("Could not complete!!");
		}
	}
	
	
	private void ToggleContent () {
		Debug.Log ("Toggle Content");
		// Flips both objects independently, so content and message swap only if exactly one
		// started active.
		mainContent.SetActive (!mainContent.activeSelf);
		messages.gameObject.SetActive (!messages.gameObject.activeSelf);
	}
	
	private void AddGem (int value) {
		// Adds to the saved total: 1200 saved plus a small pack gives 1700. The two optional
		// labels update other shop panels and are skipped when unassigned.
		int gemPoints =	PlayerPrefs.GetInt ("GemPoints");
		PlayerPrefs.SetInt ("GemPoints", gemPoints + value);
		RefreshCurrencies();		// current scene refresh
		if (lbl_trapGem != null) {
			lbl_trapGem.text = PlayerPrefs.GetInt ("GemPoints").ToString();
		}
		if (lbl_consumableGem != null) {
			lbl_consumableGem.text = PlayerPrefs.GetInt ("GemPoints").ToString();
		}
	}

}
