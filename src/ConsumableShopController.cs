using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles shop functionality for consumables. Controls UXML file for consumables.
/// 
/// Can instantiate store items from xml dta and handle purchases.
/// </summary>
public class ConsumableShopController : ShopController
{
    public TextAsset xmlConsumables;
    public GameObject storeItemPrefab;
    public UIGrid consumablesGrid;
    public PopupAmount popupAmount;

    private bool activated = false;
    private List<StoreItem> items = new List<StoreItem>(); 
    private List<List<string>> consumableInfo;

    //* ======================================================================= *//
    private void Awake()
    {
        XMLHandler xmlHandler = new XMLHandler(xmlConsumables);
        consumableInfo = xmlHandler.GetAllConsumablesFromXml();
    }

    /// <summary>
    /// Initialize item list info
    /// </summary>
    public override void Init(ShopEventDelegate callback)
    {
        base.Init(callback);
        gems = PlayerPrefs.GetInt("GemPoints");

        // Items are built only on the first Init, so reopening the shop does not add duplicate
        // rows to the grid.
        if (!activated)
        {
            activated = true;
            SetupItems();
        }
    }

    /// <summary>
    /// Instantiate items from xml data
    /// </summary>
    void SetupItems()
    {
        for (int i = 0; i < consumableInfo.Count; i++)
        {
            GameObject loadedItem = Instantiate(storeItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            loadedItem.transform.parent = consumablesGrid.transform;
            // Setting transform.parent keeps the world scale and position, so both are reset to
            // local values under the grid.
            loadedItem.transform.localScale = Vector3.one;
            loadedItem.transform.localPosition = Vector3.zero;

            StoreItem item = loadedItem.GetComponent<StoreItem>();
            item.Init(new StoreItem.BuyStoreItemDelegate(OnItemBuy), consumableInfo[i]);
            items.Add(item);
        }

        consumablesGrid.Reposition();
    }

    /// <summary>
    /// Item buy callback
    /// </summary>
    /// <param name="item"></param>
    public void OnItemBuy( StoreItem item ) 
    { 
        popupAmount.Init( new PopupAmount.PopupAmountDelegate1(OnFinishBuy), item );
    }

    /// <summary>
    /// Finishes the buying process.
    /// 
    /// Takes the consumable's gem cost multiplied by how many the player wants to 
    /// buy. If the player does not have enough gems, send them to gem shop.
    /// Else, deduct the gems and buy the item.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="eventCode">Event code.</param>
    /// <param name="amount">Amount.</param>
    public bool OnFinishBuy( StoreItem item, int eventCode, int amount = 0 )
    {
        switch ( eventCode )
        {
            case 0:
            return false;

            case 1:
            // For example, a cost of 15 gems and an amount of 3 gives 45.
            int cost = item.GemCost * amount;

            // A cost equal to the balance is allowed.
            if ( cost > gems )
            {
                OnClickGemShop();
                return false;
            }

            gems -= cost;
            // The new balance is saved under the same key that Init reads.
            PlayerPrefs.SetInt( "GemPoints", gems );
            RefreshCurrencies();
            item.BuyItem( amount );
            return true;
        }

		return false;
    }

    /// <summary>
    /// Sends user to gem shop
    /// </summary>
    public void OnClickGemShop()
    {
        OnShopEvent.Invoke( shopId, (int)ShopEvents.GEM );
        // The gem shop may change the stored balance, so the cached value is read again after the
        // event returns.
        gems = PlayerPrefs.GetInt("GemPoints");
    }
}
