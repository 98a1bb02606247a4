/*
 * Shows one consumable from a parsed row of strings and keeps how many the player owns in
 * PlayerPrefs, keyed by item id. A click on buy only passes the item to the stored callback;
 * whoever handles that callback decides on the price and calls BuyItem to add to the owned count.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItem : MonoBehaviour
{
    public UISprite spr_ItemIcon;
    public UILabel lbl_ItemPrice;
    public UILabel lbl_ItemName;
    public UILabel lbl_ItemDescription;
    public UILabel lbl_OwnedAmount;

    public delegate void BuyStoreItemDelegate(StoreItem item);

    private int itemId;
    private string itemName;
    private string itemDescription;
    private int gemCost;

    private int ownedAmount;

    /// <summary>
    /// Column 0 is the id, 1 the name, 2 the description and 3 the gem cost, all kept as strings.
    /// </summary>
    private List<string> consumableInfo;

    protected BuyStoreItemDelegate OnBuyItem;

    //-------------------------------------------------------
    public void Init(BuyStoreItemDelegate callback, List<string> _consumableInfo)
    {
        OnBuyItem = callback;

        consumableInfo = _consumableInfo;

        // setup item chacteristics
        itemId = System.Convert.ToInt32(consumableInfo[0]);
        itemName = consumableInfo[1];
        itemDescription = consumableInfo[2];
        gemCost = System.Convert.ToInt32(consumableInfo[3]);

        // load info
        ownedAmount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(ItemId.ToString()));

        spr_ItemIcon.spriteName = "StoreItem_" + itemId;
        // Price, name, description and owned labels are optional and skipped when unassigned; the
        // icon sprite is not.
        if (lbl_ItemPrice) lbl_ItemPrice.text = gemCost.ToString();
        if (lbl_ItemName) lbl_ItemName.text = itemName;
        if (lbl_ItemDescription) lbl_ItemDescription.text = itemDescription;
        if (lbl_OwnedAmount) lbl_OwnedAmount.text = ownedAmount.ToString();
    }

    //-------------------------------------------------------   
    public void OnClickBuyItem()
    {
        // With no callback set, the click is ignored.
        if (OnBuyItem != null)
        {
            OnBuyItem(this);
        }
    }

    //-------------------------------------------------------
    public void BuyItem(int amount)
    {
        // Adds the given amount, updates the label and saves the new total; gems are not touched
        // here.
        ownedAmount += amount;
        lbl_OwnedAmount.text = ownedAmount.ToString();

        PlayerPrefs.SetInt(PrefsKeys.ItemAmount(ItemId.ToString()), ownedAmount);
    }

    //-------------------------------------------------------
    public int ItemId
    {
        get { return itemId; }
    }

    //-------------------------------------------------------
    public int GemCost
    {
        get { return gemCost; }
    }

    //-------------------------------------------------------
    public string ItemName
    {
        get { return itemName; }
    }
}
