/*
 * Runs a reward chest screen. Init shows a closed chest with its claim button, and a claim picks
 * one prize name at random from the prizes array. The claim credits that prize to saved
 * preferences and reveals its sprite. After timeToTurnOff seconds Update hides the screen, and the
 * next Init hides the prize that was shown before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeController : MonoBehaviour {

	[Header ("Widgets")]
	public GameObject prizeScreen;
	public GameObject sprChestClosed;
	public GameObject sprChestOpen;
	public GameObject buttonClaim;

	[Header ("PrizeWidgets")]
	public GameObject sprRewardGem1;
	public GameObject sprRewardGem2;
	public GameObject sprRewardHPPotion;
	public GameObject sprRewardMPPotion;
	public GameObject sprRewardScroll1;
	public GameObject sprRewardScroll2;

	[Header ("Prizes")]
	public string[] prizes;
	public float timeToTurnOff; //Time that the PrizeScreen will be active after the reward has been revealed.


	private float closeTimer;
	private bool open = false;
	private GameObject lastPrize;

	private static Dictionary<string, int> bk;

	public void Init(){
		Debug.Log("Initializing");
		sprChestClosed.SetActive(true);
		sprChestOpen.SetActive(false);
		buttonClaim.SetActive(true);

		if(lastPrize)
			lastPrize.SetActive(false);

		prizeScreen.SetActive(true);
	}

	private void Deactivate(){
		prizeScreen.SetActive(false);
	}

	private GameObject RandomizePrize(){
		// The integer overload of Random.Range excludes the upper bound, so every entry of prizes
		// can be picked, and an entry listed twice is twice as likely.
		int index = UnityEngine.Random.Range(0, prizes.Length);
		int amount = 0;

		switch(prizes[index]){
    		case "Gem10": 
                amount = PlayerPrefs.GetInt("GemPoints");
                amount += 10;
    			PlayerPrefs.SetInt("GemPoints", amount);

    			// Gem prizes also update the menu's labels, found through the MenuController tag;
    			// item prizes skip this step.
    			GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>().RefreshCurrencies();
    			sprRewardGem1.SetActive(true); 
    			return sprRewardGem1;

    		case "Gem20":
                amount = PlayerPrefs.GetInt("GemPoints");
                amount += 20;
    			PlayerPrefs.SetInt("GemPoints", amount);

    			GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>().RefreshCurrencies();
    			sprRewardGem2.SetActive(true); 
    			return sprRewardGem2;

            case "HPPotion":
                // Potion and scroll prizes each add one to the saved count for item ids 1 to 4.
                amount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount("1"));
                amount ++;
                PlayerPrefs.SetInt(PrefsKeys.ItemAmount("1"), amount);
                sprRewardHPPotion.SetActive(true);
                return sprRewardHPPotion;

            case "MPPotion":
                amount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount("2"));
                amount++;
                PlayerPrefs.SetInt(PrefsKeys.ItemAmount("2"), amount);
                sprRewardMPPotion.SetActive(true);
                return sprRewardMPPotion;

            case "Scroll1":
                amount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount("3"));
                amount++;
                PlayerPrefs.SetInt(PrefsKeys.ItemAmount("3"), amount);
                sprRewardScroll1.SetActive(true);
                return sprRewardScroll1;

            case "Scroll2":
                amount = PlayerPrefs.GetInt(PrefsKeys.ItemAmount("4"));
                amount++;
                PlayerPrefs.SetInt(PrefsKeys.ItemAmount("4"), amount);
                sprRewardScroll2.SetActive(true);
                return sprRewardScroll2;
		}

		// A name that matches no case grants nothing and returns null, so Init later has no prize
		// sprite to hide.
		return null;
	}

	void Update(){
		if(open){
			closeTimer -= Time.deltaTime;
			// The countdown runs only after a claim, and it clears open when it ends so it fires
			// once.
			if(closeTimer <= 0){
				open = false;
				Deactivate();
			}
		}
	}

    public void OnClickClaim(){
		open = true;
		// The claim button is hidden at once, so one chest yields only one prize until Init runs
		// again.
		buttonClaim.SetActive(false);
		lastPrize = RandomizePrize();
		closeTimer = timeToTurnOff;

		sprChestOpen.SetActive(true);
		sprChestClosed.SetActive(false);
	}
}
