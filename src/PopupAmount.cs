/*
 * Shows a quantity picker for buying an item, fed either by a StoreItem or by a row of strings.
 * Buy and Cancel are reported through whichever callback type the first Init supplied. Plus and
 * minus change the amount, and the total gem cost is redrawn after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupAmount : MonoBehaviour {
	public delegate bool PopupAmountDelegate1(StoreItem item, int eventCode, int amount = 0);
	public delegate bool PopupAmountDelegate2(int itemId, int eventCode, int amount = 0);

    public UILabel lbl_gems;
    public UISprite spr_ItemIcon;
    public UILabel lbl_ItemTitle;
    public UILabel lbl_Amount;
    public UILabel lbl_GemCost;

	private int itemId;
	private int amount;
	private int gemCost;
	private int gemCostPerUnit;
    private StoreItem storeItem;

	protected PopupAmountDelegate1 onPopupEvent;
	protected PopupAmountDelegate2 onPopupEvent2;

	public void Init(PopupAmountDelegate1 callback, StoreItem item){
		// The callback is kept only the first time, so later Init calls with another callback
		// still report to the original one.
		if(onPopupEvent == null)
			onPopupEvent = callback;

        storeItem = item;
        itemId = item.ItemId;
		gameObject.SetActive(true);
		gemCostPerUnit = item.GemCost;

		lbl_ItemTitle.text = item.ItemName;
        spr_ItemIcon.spriteName = item.spr_ItemIcon.spriteName;
        

		amount = 1;
		RefreshInfo();

		lbl_gems.transform.parent.gameObject.SetActive(false);
	}

    public void Init(PopupAmountDelegate2 callback, List<string> itemInfo){
        if(onPopupEvent2 == null)
            onPopupEvent2 = callback;

        itemId = Convert.ToInt32(itemInfo[0]);
        gameObject.SetActive(true);
        // Row fields used: 0 is the id, which also builds the icon name, 1 is the title and 3 is
        // the per-unit cost.
        gemCostPerUnit = Convert.ToInt32(itemInfo[3]);

        lbl_ItemTitle.text = itemInfo[1];
        spr_ItemIcon.spriteName = "StoreItem_" + itemInfo[0];
        

        amount = 1;
        RefreshInfo();

        RefreshCurrencies();
    }

	public void OnClickPlus(){
		amount++;
		RefreshInfo();
	}

	public void OnClickLess(){
		// The amount floors at 0, so Buy can report an amount of 0.
		if(amount > 0)
			amount--;
		RefreshInfo();
	}

	public void OnClickBuy(){
        if(onPopupEvent != null){
    		// The popup closes only if the callback returns true; false keeps it open.
    		if(onPopupEvent(storeItem, 1, amount)){
    			gameObject.SetActive(false);
    		}
        }else
            if(onPopupEvent2(itemId, 1, amount)){
                gameObject.SetActive(false);
            }
	}

	public void OnClickCancel(){
		gameObject.SetActive(false);
        if(onPopupEvent != null){
            onPopupEvent(storeItem, 2);
        }else{
            onPopupEvent2(itemId, 2);
        }
    }

    public void RefreshCurrencies(){
        lbl_gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
    }

	private void RefreshInfo(){
		lbl_Amount.text = amount.ToString();
		// Total cost is the amount times the unit price, so 3 units at 25 gems show 75.
		lbl_GemCost.text = (amount * gemCostPerUnit).ToString();
	}
}
