/*
 * Drives the in-level HUD. It finds the game, camera, wave and audio controllers in Awake, then
 * each FixedUpdate copies health, mana, cooldowns, gold, wave progress, kill streak and respawn
 * data into the NGUI widgets. Button handlers pass player input on to the player, TrapHandler,
 * ConsumableHandler, CameraDrag or WaveHandler, and most of them do nothing while the game is
 * paused or the player is stunned. Pause, buy-popup and gem-shop windows are pushed onto a shared
 * list so that DismissLastWindow can close the newest one first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIController : MonoBehaviour {

	public GameObject	panel_Pause;
	public GameObject	panel_Hud;
	public GameObject	spr_BlackFade;
	public LoadScene	loading;

	public GameObject	releaseBtn;
	public RepeatTutorial	repeatTutorial;

	public PopupAmount	popupAmount;
	public GemShopController	gemShop;

	public UILabel 	lbl_NextWave;

	public UISpriteToggle	toggle_music;
	public UISpriteToggle	toggle_audio;

	public UISprite	fill_HpBar;
	public UISprite	fill_MpBar;

	public UILabel 	lbl_GoldPoints;
	public UILabel 	lbl_WaveCon;
	public UILabel 	lbl_DefensePoints;
	public UILabel 	lbl_HpPotion;
	public UILabel 	lbl_MpPotion;

	public GameObject	respawnWindow;
	public UILabel 	lbl_respawnTime;
	public UILabel 	lbl_respawnItemAmt;

	public UISprite	fill_HpPotioncd;
	public UISprite	fill_MpPotioncd;

	public GUIReward	rewardVictory;
	public GUIDefeat	rewardDefeat;

	public UILabel 	lbl_Trap1Cost;
	public UILabel 	lbl_Trap2Cost;
	public UILabel 	lbl_Trap3Cost;
	public UILabel 	lbl_Trap4Cost;

	public UISprite spr_Trap1;
	public UISprite spr_Trap2;
	public UISprite spr_Trap3;
	public UISprite spr_Trap4;
	public UISprite spr_SellTrap;

	public GameObject	killStreak;
	public UILabel 	lbl_killStreak;

	public UISprite	fill_CdSkill1;
	public UISprite	fill_CdSkill2;

	public UISpriteToggle	toggleMusic;
	public UISpriteToggle	toggleAudio;

	public Transform 	bagItems;

	public UISprite[]	sprs_Status;

	public GameObject	prefabFloatingBar;
	public Transform	panel_Floating;

	private GameController		game;
	private CharacterHealth	playerHealth;
	private CameraDrag 			camDrag;
	private ConsumableHandler	consumableHandler;
	private TrapHandler			trapHandler;
	private WaveHandler			waveHandler;
	private AudioController		audioController;

	/// <summary>
	/// Set through SelectSell; FixedUpdate reads it to choose the pressed sprite for the sell
	/// button.
	/// </summary>
	private bool	sellingTrap = false;

	private TweenAlpha  tween_NextWaveWarning1;
	private TweenScale  tween_NextWaveWarning2;

	/// <summary>
	/// Base sprite names from SetupIcons; SelectTrap adds "_Up" or "_Down" to them, so SetupIcons
	/// must run before any SelectTrap call.
	/// </summary>
	private string[]	trapIcons;

	/// <summary>
	/// Acts as a stack of open windows, newest last, so DismissLastWindow can close the topmost one
	/// and leave the others open.
	/// </summary>
	private List<Object> activeWindows = new List<Object>();




	/// <summary>
	/// References are resolved here rather than in Start so they already exist when other objects
	/// call into this controller from their own Start.
	/// </summary>
	void Awake() {
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		camDrag = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraDrag>();
		consumableHandler = game.GetComponent<ConsumableHandler>();
		trapHandler = game.GetComponent<TrapHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
	}

	// Use this for initialization
	void Start () {
		toggleMusic.Init(OnToggleEvent, GeneralConfig.allowMusic);
		toggleAudio.Init(OnToggleEvent, GeneralConfig.allowAudio);

		SetupSkillStatus();

		// The black overlay starts fading out one second after the scene begins.
		Invoke("StartFade", 1);
	}

	public void SetupSkillStatus() {
		// During the tutorial both skill buttons stay visible whatever the saved status is.
		if(game.tutorialActive) return;

		int skillStatus1 = PlayerPrefs.GetInt( PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()) );
		int skillStatus2 = PlayerPrefs.GetInt( PrefsKeys.Skill2StatusByHero(CharController.heroId.ToString()) );

		// A saved status of 0 hides the whole skill button (the parent of its cooldown fill), not
		// only the fill.
		if(skillStatus1 == 0) {
			fill_CdSkill1.transform.parent.gameObject.SetActive(false);
		}
		if(skillStatus2 == 0) {
			fill_CdSkill2.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Expects at least four entries. A cost of 0 leaves that label's text unchanged.
	/// </summary>
	public void SetupCosts(int[] costs) {
		if(costs[0] != 0) lbl_Trap1Cost.text = costs[0].ToString();
		if(costs[1] != 0) lbl_Trap2Cost.text = costs[1].ToString();
		if(costs[2] != 0) lbl_Trap3Cost.text = costs[2].ToString();
		if(costs[3] != 0) lbl_Trap4Cost.text = costs[3].ToString();
	}

	public void SetupIcons(string[] icons) {
		trapIcons = icons;

		spr_Trap1.spriteName = icons[0] + "_Up";
		spr_Trap2.spriteName = icons[1] + "_Up";
		spr_Trap3.spriteName = icons[2] + "_Up";
		spr_Trap4.spriteName = icons[3] + "_Up";
	}

	void FixedUpdate() {
		fill_CdSkill1.fillAmount = game.player.CooldownSkill1Amplitude;
		fill_CdSkill2.fillAmount = game.player.CooldownSkill2Amplitude;
		// Remaining cooldown as a fraction of the full cooldown, for example 3 of 10 seconds gives
		// a fill of 0.3.
		fill_HpPotioncd.fillAmount = consumableHandler.currentPotionHpCd / consumableHandler.potionHpCooldown;
		fill_MpPotioncd.fillAmount = consumableHandler.currentPotionMpCd / consumableHandler.potionMpCooldown;

		// The health component is fetched lazily, so the bars first update on the tick after it is
		// found.
		if(playerHealth) {
			fill_HpBar.fillAmount = playerHealth.HealthPercent;
			fill_MpBar.fillAmount = playerHealth.ManaPercent;
		}
		else {
			playerHealth = game.player.GetComponent<CharacterHealth>();
		}

		// With no potions left the label reads "BUY", which tells the player that pressing it
		// opens a purchase.
		if(consumableHandler.potionsHp == 0) lbl_HpPotion.text = "BUY";
		else lbl_HpPotion.text = consumableHandler.potionsHp.ToString();

		if(consumableHandler.potionsMp == 0) lbl_MpPotion.text = "BUY";
		else lbl_MpPotion.text = consumableHandler.potionsMp.ToString();

		lbl_GoldPoints.text = game.goldAmount.ToString();
		// The sub-wave counter stays at its old text until the first wave number is non-zero.
		if(waveHandler.WaveCurrentNum != 0) {
			lbl_WaveCon.text = "Wave " + waveHandler.SubWaveCurrentNum.ToString() + " / " + waveHandler.SubWaveTotalNum.ToString();
		}
		lbl_DefensePoints.text = waveHandler.currentDefensePoints.ToString();

		// A streak is shown only from 2 kills up, for example a streak of 3 reads "x3". At 1 or 0
		// the badge is hidden.
		if(game.killStreak > 1) {
			if(!killStreak.activeSelf) {
				killStreak.SetActive(true);
			}
			lbl_killStreak.text = "x" + game.killStreak.ToString();
		}
		else if(killStreak.activeSelf) killStreak.SetActive(false);

		if(respawnWindow.activeSelf) {
			// The countdown is floored, so 4.7 seconds shows as "4".
			lbl_respawnTime.text = Mathf.FloorToInt( game.respawnTime ).ToString();
			lbl_respawnItemAmt.text = consumableHandler.respawnItem.ToString();
		}

		// A running wave always shows the inactive sell sprite, even while selling is selected.
		if(waveHandler.WaveStarted) {
			spr_SellTrap.spriteName = "ibtn_SellTrap_inactive";
		}
		else if(sellingTrap) {
			spr_SellTrap.spriteName = "ibtn_SellTrap_pressed";
		}
		else {
			spr_SellTrap.spriteName = "ibtn_SellTrapidle";
		}
	}

	public void OnClickRespawnItem() {
		// The window closes only when the respawn item was actually used.
		if( consumableHandler.OnClickRess() ) {
			ShowRespawnWindow(false);
		}
	}

	public void ShowRespawnWindow(bool doShow) {
		respawnWindow.SetActive(doShow);
	}

	/// <summary>
	/// 0 sets every slot to its raised sprite, and 1 to 4 press only that slot. Any other value
	/// leaves the sprites unchanged.
	/// </summary>
	public void SelectTrap(int _trap) {
		switch(_trap){
			case 0:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
				break;
			case 1:
				spr_Trap1.spriteName = trapIcons[0] + "_Down";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
			break;
			case 2:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Down";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
			break;
			case 3:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Down";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
			break;
			case 4:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Down";
			break;
		}

	}

	public void SelectSell(bool select) {
		if(select) {
			sellingTrap = true;
		}
		else {
			sellingTrap = false;
		}
	}

	public void OnPressAction() {
		game.player.Attack();
	}

	public void OnHoldAction() {

	}

	public void OnClickSkill1() {
		// Skill and potion clicks are ignored while paused. Potions are also ignored while the
		// player is stunned.
		if(GameController.isPaused) return;
		game.player.Skill1();
	}

	public void OnClickSkill2() {
		if(GameController.isPaused) return;
		game.player.Skill2();
	}

	public void OnClickHpPotion() {
		if(GameController.isPaused) return;
		if(game.player.stunned) return;
		consumableHandler.OnClickHpPotion();
	}

	public void OnClickMpPotion() {
		if(GameController.isPaused) return;
		if(game.player.stunned) return;
		consumableHandler.OnClickMpPotion();
	}

	public void OnClickRess() {
		if(GameController.isPaused) return;
		consumableHandler.OnClickRess();
	}

	/// <summary>
	/// Pressing a trap button turns on that trap's preview and releasing turns it off. Release is
	/// not blocked by a stun, so a preview started earlier can always end.
	/// </summary>
	public void OnPressTrap1() {
		if(game.player.stunned) return;
		trapHandler.PreviewTrap(1, true);
	}
	public void OnReleaseTrap1() {
		trapHandler.PreviewTrap(1, false);
	}

	public void OnPressTrap2() {
		if(game.player.stunned) return;
		trapHandler.PreviewTrap(2, true);
	}
	public void OnReleaseTrap2() {
		trapHandler.PreviewTrap(2, false);
	}

	public void OnPressTrap3() {
		if(game.player.stunned) return;
		trapHandler.PreviewTrap(3, true);
	}
	public void OnReleaseTrap3() {
		trapHandler.PreviewTrap(3, false);
	}

	public void OnPressTrap4() {
		if(game.player.stunned) return;
		trapHandler.PreviewTrap(4, true);
	}
	public void OnReleaseTrap4() {
		trapHandler.PreviewTrap(4, false);
	}

	public void OnClickRemoveTrap() {
		if(game.player.stunned) return;
		if(GameController.isPaused) return;
		trapHandler.RemoveTraps();
	}

	public void OnClickTurnLeft() {
		camDrag.RotateCamLeft();
	}

	public void OnClickTurnRight() {
		camDrag.RotateCamRight();
	}

	public void OnClickReleaseWave() {
		waveHandler.StartNextWave();
	}

	/// <summary>
	/// The pause panel is pushed onto the window stack so that DismissLastWindow can resume play.
	/// </summary>
	public void OnClickOption() {
		panel_Hud.SetActive(false);
		game.PauseGame();
		panel_Pause.SetActive(true);
		activeWindows.Add(panel_Pause);
	}

	public void OnClickQuit() {
		panel_Pause.SetActive(false);
		QuitGame();
	}
	public void OnClickRestart() {
		game.ReloadLevel();
	}
	/// <summary>
	/// Undoes OnClickOption step by step: it hides the panel, pops it from the stack, calls
	/// PauseGame again and shows the HUD.
	/// </summary>
	public void OnClickResume() {
		panel_Pause.SetActive(false);
		activeWindows.Remove(panel_Pause);
		game.PauseGame();
		panel_Hud.SetActive(true);
	}

	/// <summary>
	/// Hides the wave counter, shows the warning label, and adds a 0.1-second scale pop from zero
	/// plus a fade-out of 0.5 seconds after a 2-second delay. New tween components are added on
	/// every call.
	/// </summary>
	public void ShowNextWaveWarning() {
		lbl_WaveCon.gameObject.SetActive(false);
		lbl_NextWave.alpha = 1;

		tween_NextWaveWarning1 = lbl_NextWave.gameObject.AddComponent<TweenAlpha>();
		tween_NextWaveWarning1.from = 1;
		tween_NextWaveWarning1.to = 0;
		tween_NextWaveWarning1.duration = 0.5F;
		tween_NextWaveWarning1.delay = 2;
		// When the fade ends, OnCompleteTweenNextWave on this object removes both tweens and
		// brings the wave counter back.
		tween_NextWaveWarning1.callWhenFinished = "OnCompleteTweenNextWave";
		tween_NextWaveWarning1.eventReceiver = this.gameObject;

		lbl_NextWave.transform.localScale = Vector3.one;
		tween_NextWaveWarning2 = lbl_NextWave.gameObject.AddComponent<TweenScale>();
		tween_NextWaveWarning2.from = Vector3.zero;
		tween_NextWaveWarning2.to = Vector3.one;
		tween_NextWaveWarning2.duration = 0.1F;
	}

	public void OnCompleteTweenNextWave() {
		Destroy(tween_NextWaveWarning1);
		Destroy(tween_NextWaveWarning2);
		lbl_WaveCon.gameObject.SetActive(true);
	}

	public void OnMouseOverGui() {
	}
	public void OnMouseOutGui() {
	}

	public void ShowPopupToBuyItem(List<string> itemInfo) {
		// The HUD is hidden while the purchase popup is open. ShowHud brings it back and pops the
		// popup from the stack.
		popupAmount.Init(consumableHandler.OnPopupEvent, itemInfo);
		panel_Hud.gameObject.SetActive(false);
		activeWindows.Add(popupAmount);
	}

	public void ShowGemShop() {
		gemShop.Init(consumableHandler.OnGemShopEvent);
		activeWindows.Add(gemShop);
	}

	public void ShowReleaseBtn(bool doShow) {
		releaseBtn.SetActive(doShow);
	}

	public FloatingBar CreateFloatingBar() {
		GameObject floatingObj = Instantiate(prefabFloatingBar) as GameObject;
		floatingObj.transform.parent = panel_Floating;
		// Setting the parent keeps the world scale, so the local scale is set back to one under
		// the panel.
		floatingObj.transform.localScale = Vector3.one;

		return floatingObj.GetComponent<FloatingBar>();
	}

	public void StartFade() {
		TweenAlpha  tween_Fade = spr_BlackFade.AddComponent<TweenAlpha>();
		tween_Fade.from = 1;
		tween_Fade.to = 0;
		tween_Fade.duration = 1.5F;
		tween_Fade.PlayForward();
	}

	public void ShowHud() {
		panel_Hud.gameObject.SetActive(true);
		// The buy popup has closed (the HUD comes back only then), so it leaves the window stack.
		activeWindows.Remove(popupAmount);
	}
	public void RemoveHud() {
		panel_Hud.gameObject.SetActive(false);
	}

	public void RewardVictory() {
		game.player.AllowMove = false;
		rewardVictory.gameObject.SetActive(true);
		rewardVictory.Init();
	}
	public void RewardDefeat() {
		rewardDefeat.gameObject.SetActive(true);
		rewardDefeat.Init();
	}

	public void QuitGame() {
		// PauseGame is called only when the game is not already paused. isPaused is then cleared
		// before the menu scene loads.
		if(!GameController.isPaused) game.PauseGame();
		GameController.isPaused = false;
		loading.LoadLevelScene("MapMenu");
	}

	/// <summary>
	/// The isChecked argument is not used. Each toggle flips its saved flag and then shows the new
	/// value.
	/// </summary>
	public void OnToggleEvent(UISpriteToggle toggle, bool isChecked) {
		if(toggle == toggleMusic) {
			audioController.ToogleMusic();
			GeneralConfig.allowMusic = !GeneralConfig.allowMusic;
			toggleMusic.ToggleTo(GeneralConfig.allowMusic);
		}
		else if(toggle == toggleAudio) {
			audioController.ToogleAudio();
			GeneralConfig.allowAudio = !GeneralConfig.allowAudio;
			toggleAudio.ToggleTo(GeneralConfig.allowAudio);
		}
	}

	/// <summary>
	/// Closes the newest window through that window's own close handler, then removes it from the
	/// stack. Does nothing when no windows are open.
	/// </summary>
	public void DismissLastWindow() {
		if(activeWindows.Count <= 0) return;

		Object window = activeWindows[ activeWindows.Count-1 ];
		if(window == panel_Pause) {
			OnClickResume();
		}
		else if(window == gemShop) {
			gemShop.OnClickQuit();
		}
		else if(window == popupAmount) {
			popupAmount.OnClickCancel();
		}

		activeWindows.Remove(window);
	}
}
