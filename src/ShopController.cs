/*
 * Base behaviour for the shop panels: Init keeps a callback, shows the panel and loads the gem
 * balance from PlayerPrefs. The gem label and event code 1 follow each refresh of currencies, and
 * quitting hides the panel and sends event code 2. Subclasses override Init and call this one
 * first.
 */
using UnityEngine;

public class ShopController : MonoBehaviour 
{
    public delegate void ShopEventDelegate(int shopId, int eventCode);

	public ShopTutorialGuide tutorialGuide;
	public int shopId;
	public UILabel lbl_gems;
    
    protected int gems = 0;
    protected ShopEventDelegate OnShopEvent;
	
	//-------------------------------------------------------
	public virtual void Init(ShopEventDelegate callback) 
    {
        // Only the first callback is kept; later Init calls with another delegate leave the first
        // one in place.
        if (OnShopEvent == null) OnShopEvent = callback;
		
		gameObject.SetActive(true);
        RefreshCurrencies();
    }

    //-------------------------------------------------------
    public void RefreshCurrencies()
    {
        gems = PlayerPrefs.GetInt("GemPoints");
        // The gem label is optional, while the shop event below fires with or without it.
        if (lbl_gems != null) lbl_gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
		
		// Every refresh sends event code 1, so this needs a callback set by Init beforehand.
		OnShopEvent(shopId, 1);
    }
	
	//-------------------------------------------------------
    public void TurnOff()
    {
        // Hides the panel without sending any event, unlike OnClickQuit.
        if (gameObject.active) gameObject.SetActive(false);
    }

    //-------------------------------------------------------
    public void OnClickQuit()
    {
        gameObject.SetActive(false);
        OnShopEvent(shopId, 2);
    }
	
	//-------------------------------------------------------
	public void OnClickHelp()
	{
		tutorialGuide.StartTips();		
	}
}
