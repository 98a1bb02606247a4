using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The hero's potions and revive scroll in a level: saved counts, potion cooldowns, and the buy
/// popup (paid with gems) when a stack is empty. Consumable rows are id, name, description, gem
/// cost, effect type, effect, duration.
/// </summary>
public class ConsumableHandler : MonoBehaviour {
	// Item ids of the consumables data: 1 HP potion, 2 MP potion, 3 the revive scroll.
	private const string hpItemId = "1";
	private const string mpItemId = "2";
	private const string respawnItemId = "3";

	public TextAsset xmlConsumables;
	public float potionHpCooldown;
	public float potionMpCooldown;

	[HideInInspector] public int potionsHp, potionsMp, respawnItem;
	[HideInInspector] public float currentPotionHpCd, currentPotionMpCd;

	private GameController game;
	private List<List<string>> consumableInfo;

	void Awake() {
		game = GetComponent<GameController>();
		consumableInfo = new XMLHandler(xmlConsumables).GetAllConsumablesFromXml();
	}

	public void Setup() {
		potionsHp = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(hpItemId));
		potionsMp = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(mpItemId));
		respawnItem = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(respawnItemId));
	}

	void Update() {
		currentPotionHpCd = Mathf.Max(0, currentPotionHpCd - Time.deltaTime);
		currentPotionMpCd = Mathf.Max(0, currentPotionMpCd - Time.deltaTime);
	}

	public void OnClickHpPotion() {
		if(currentPotionHpCd > 0) return;
		if(potionsHp <= 0) {
			ShowBuyPopup(hpItemId);
			return;
		}
		potionsHp = UseItem(hpItemId, potionsHp);
		currentPotionHpCd = potionHpCooldown;
	}

	public void OnClickMpPotion() {
		if(currentPotionMpCd > 0) return;
		if(potionsMp <= 0) {
			ShowBuyPopup(mpItemId);
			return;
		}
		potionsMp = UseItem(mpItemId, potionsMp);
		currentPotionMpCd = potionMpCooldown;
	}

	/// <summary>
	/// Brings the dead hero back at once for one scroll; true when he was revived, so the caller
	/// closes the respawn window.
	/// </summary>
	public bool OnClickRess() {
		if(!game.playerDead) return false;
		if(respawnItem <= 0) {
			ShowBuyPopup(respawnItemId);
			return false;
		}
		respawnItem--;
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount(respawnItemId), respawnItem);
		// Stops the respawn countdown before it would revive him a second time.
		game.respawnTime = 0;
		game.player.Respawn();
		return true;
	}

	/// <summary>
	/// Buy popup answer: 1 buys amount units if the gems cover it (else opens the gem shop and
	/// keeps the popup), 2 cancels. True closes the popup.
	/// </summary>
	public bool OnPopupEvent(int id, int code, int amount) {
		switch(code) {
			case 1:
				int cost = amount * int.Parse(GetItemInfo(id.ToString())[3]);
				int gems = PlayerPrefs.GetInt("GemPoints");
				if(cost > gems) {
					game.guiController.ShowGemShop();
					return false;
				}
				PlayerPrefs.SetInt("GemPoints", gems - cost);
				string key = PrefsKeys.ItemAmount(id.ToString());
				PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + amount);
				Setup();
				game.guiController.ShowHud();
				return true;

			case 2:
				game.guiController.ShowHud();
				break;
		}
		return false;
	}

	/// <summary>
	/// The gem shop opened over the buy popup: each refresh (code 1) shows the new balance there.
	/// </summary>
	public void OnGemShopEvent(int shopId, int code) {
		if(code == 1) game.guiController.popupAmount.RefreshCurrencies();
	}

	/// <summary>
	/// Starts the item's effect on the hero (a ConsumableItem regeneration) and returns the count
	/// left, saved.
	/// </summary>
	private int UseItem(string itemId, int count) {
		List<string> info = GetItemInfo(itemId);
		ConsumableItem item = game.player.gameObject.AddComponent<ConsumableItem>();
		item.Init(info[4], float.Parse(info[5], CultureInfo.InvariantCulture), float.Parse(info[6], CultureInfo.InvariantCulture));

		count--;
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount(itemId), count);
		return count;
	}

	private void ShowBuyPopup(string itemId) {
		game.guiController.ShowPopupToBuyItem(GetItemInfo(itemId));
	}

	private List<string> GetItemInfo(string itemId) {
		return consumableInfo.Find(info => info[0] == itemId);
	}
}
