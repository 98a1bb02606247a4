/*
 * Runs the level-select menu. It shows level, stars, gems and experience from saved preferences,
 * and opens one shop window at a time, with the gem shop able to stack over it. It also shows or
 * hides tooltip objects for game events. Shops report back through OnShopEvent, and the Pause
 * button closes this stack from the top. The static achievements reference set in Awake is what
 * the journal reads to build its list.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
    /// <summary>
    /// Values pick tooltip objects in ShowTooltipEvent and HideTooltipEvent; LowGems and
    /// LowGemsBanner are separate so the banner can be hidden on its own.
    /// </summary>
    public enum EventTriggerType{TrapUnlocked, SpUnlocked, OutOfPotions, Journal, LowGems, LowGemsBanner};

	public UILabel lbl_Level;
	public UILabel lbl_Stars;
	public UILabel lbl_Gems;
	public UISprite fill_xpBar;

	public UISpriteToggle toggleMusic;
	public UISpriteToggle toggleAudio;

	public GemShopController windowShopGem;
	public ConsumableShopController windowShopConsumable;
	public TrapShopController windowShopTrap;
	public SkillShopController windowShopSkill;
    public JournalShopController windowJournal;

    public GameObject[] tooltipsMain;
    //0- Trap unlocked
    //1- Sp availabled
    //2- Out of potions
    //3- Journal tracks

	public LoadScene loadingScreen;

	public GameObject fxGem;
	public bool isGemShopActive = false;
    public int lowGemThreshold;

    /// <summary>
    /// The non-gem shop that is open now, or null; the click handlers refuse to open a second shop
    /// while it is set.
    /// </summary>
    private ShopController currentShop;
    private int totalStarsLevels;

    private bool isTooltipTrapUnlocked = false;
    private bool isTooltipJournal = false;
    private bool isGemTooltip = false;

	public AudioControllerMenu audioController;
	private ProgressionController progController;
	/// <summary>
	/// Set in Awake so other scripts, such as the journal, reach the achievement data through the
	/// class without a scene lookup.
	/// </summary>
	[HideInInspector]
	public static AchievementController achievements;

	void Awake () {
        progController = GetComponent<ProgressionController>();
		achievements = GetComponent<AchievementController>();
		Time.timeScale = 1;
	}
	
	void Start () {
        // A saved OpenShop flag of 1 is consumed here and opens the consumables shop straight
        // away.
        if(PlayerPrefs.GetInt("OpenShop") == 1){
            PlayerPrefs.SetInt("OpenShop", 0);
            OnClickConsumablesShop();
        }

        //Init Toggles---------------------------------
        //----------------------------------------------
        toggleMusic.Init(OnToggleEvent, GeneralConfig.allowMusic);
        toggleAudio.Init(OnToggleEvent, GeneralConfig.allowAudio);
        //----------------------------------------------


	    totalStarsLevels = progController.pins_Levels.Length * 3;

        // The unlock flag is cleared once shown, and isTooltipTrapUnlocked lets the trap shop's
        // close event hide the tooltip later.
        if(GeneralConfig.unlockedTrap){
            GeneralConfig.unlockedTrap = false;
            ShowTooltipEvent(EventTriggerType.TrapUnlocked);
            isTooltipTrapUnlocked = true;
        }
        
        // The journal hint appears only on the first visit, because the key is set to 1 at once.
        if(PlayerPrefs.GetInt("CompletedTooltip1") == 0){
            PlayerPrefs.SetInt("CompletedTooltip1",1);
            ShowTooltipEvent(EventTriggerType.Journal);
            isTooltipJournal = true;
        }

        CheckForSpAvailable();
        CheckGemsTooltip();

		RefreshCurrencies();
    }
	
	void Update () {
		// Pause closes the topmost layer. The gem shop goes first, then the open shop and its
		// tips, and only with neither open does it leave the menu.
		if(Input.GetButtonDown("Pause")){
            if(windowShopGem.isActiveAndEnabled){
                OnClickGemShopQuit();
            }

            else if(currentShop != null){
                currentShop.TurnOff();
                if(currentShop.tutorialGuide != null)
                    currentShop.tutorialGuide.StopTips();
                currentShop = null;
            }

            else{
				OnClickBack();
            }
		}
	}

    public void RefreshCurrencies(){
        lbl_Level.text = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId)).ToString();
        // The star maximum is three per level pin, so ten pins give a denominator of 30.
        lbl_Stars.text = ProgressionController.totalStars + " / " + totalStarsLevels.ToString();
        lbl_Gems.text = PlayerPrefs.GetInt("GemPoints").ToString();
        // Experience is read as a percentage, so 45 points fill 0.45 of the bar.
        fill_xpBar.fillAmount = PlayerPrefs.GetInt("xpPoints")/100f;
        CheckGemsTooltip();
	}

    public void CheckForSpAvailable(){
        // One skill point is earned per level above 1, so a level 5 hero has 4; with 3 spent the
        // tooltip shows.
        int charHeroLevel = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId)) - 1;
        int spSpent = PlayerPrefs.GetInt("SpentSkillPoints");

        if(spSpent < charHeroLevel)
            ShowTooltipEvent(EventTriggerType.SpUnlocked);
        else
            HideTooltipEvent(EventTriggerType.SpUnlocked);
    }

	public void OnShopEvent(int shopId, int eventCode){
		switch(eventCode){
    		case 1: RefreshCurrencies(); 
    		break;

    		// Code 2 ends the shop. The gem effect returns, currentShop clears so another shop can
    		// open, and the tooltip tied to that shop is checked again.
    		case 2: fxGem.SetActive(true); RefreshCurrencies();
                    currentShop = null;
                    if(shopId == 2 && isTooltipTrapUnlocked){ //Trap Shop
                        HideTooltipEvent(EventTriggerType.TrapUnlocked);
                    }else if(shopId == 4 && isTooltipJournal){ //Journal
                        HideTooltipEvent(EventTriggerType.Journal);
                    }else if(shopId == 3){ //Skill Shop
                        CheckForSpAvailable();
                    }
                    // Only the LowGems tooltip is hidden here; the LowGemsBanner object stays as
                    // it was.
                    if(isGemTooltip){
                        HideTooltipEvent(EventTriggerType.LowGems);
                        isGemTooltip = false;
                    }
    		break;

            case (int)ShopEvents.GEM: OnClickGemShop();
            break;
		}
	}

	public void OnToggleEvent(UISpriteToggle toggle, bool isChecked){
		if(toggle == toggleMusic){
			GeneralConfig.allowMusic = !GeneralConfig.allowMusic;
			toggleMusic.ToggleTo(GeneralConfig.allowMusic);
			audioController.ToogleMusic();
		}
		else if (toggle == toggleAudio){
			GeneralConfig.allowAudio = !GeneralConfig.allowAudio;
			toggleAudio.ToggleTo(GeneralConfig.allowAudio);
		}
	}

	public void OnClickConsumablesShop(){
		// Each shop opener refuses while another shop or the gem shop is open, and hides the gem
		// effect while its window is up.
		if(currentShop != null)
			return;
		if(isGemShopActive)
			return;

		fxGem.SetActive(false);
		currentShop = windowShopConsumable;
		windowShopConsumable.Init(OnShopEvent);
	}

    public void OnClickTrapsShop(){
        if(currentShop != null)
            return;
        if(isGemShopActive)
            return;

        fxGem.SetActive(false);
        currentShop = windowShopTrap;
        windowShopTrap.Init(OnShopEvent);
    }

    public void OnClickSkillsShop(){
        if(currentShop != null)
            return;
        if(isGemShopActive)
            return;

        fxGem.SetActive(false);
        currentShop = windowShopSkill;
        windowShopSkill.Init(OnShopEvent);
    }

    public void OnClickJournal(){
        if(currentShop != null)
            return;
        if(isGemShopActive)
            return;

        fxGem.SetActive(false);
        currentShop = windowJournal;
        windowJournal.Init(OnShopEvent);
    }

	/// <summary>
	/// The gem shop ignores currentShop, so it can open on top of another shop; only a second gem
	/// shop is blocked.
	/// </summary>
	public void OnClickGemShop(){
		if(isGemShopActive)
			return;

		fxGem.SetActive(false);
		isGemShopActive = true;
		windowShopGem.Init(OnShopEvent);
	}

	public void OnClickGemShopQuit(){
		if(!isGemShopActive)
			return;

		isGemShopActive = false;
		// With a shop underneath, that shop redraws its currencies after gem purchases; otherwise
		// the gem effect that OnClickGemShop hid comes back.
		if(currentShop != null)
			currentShop.RefreshCurrencies();
		else
			fxGem.SetActive(true);

		windowShopGem.TurnOff();
	}

    public void OnClickBack(){
		LoadLevel(1);
    }

    public void OnClickPlayLevel(){
		// Only an open shop blocks play. The scene name is built from the selected pin, so level
		// id 3 loads Level3.
		if(currentShop != null)
			return;

		fxGem.SetActive(false);
        LoadLevel("Level" + progController.selectedPin.levelId);
    }

	private void LoadLevel(int index){
		loadingScreen.LoadLevelScene(index);
	}

	private void LoadLevel(string levelName){
		loadingScreen.LoadLevelScene(levelName); 
	}

    public void CheckGemsTooltip(){
        // The check is inclusive: with a threshold of 10, exactly 10 gems already counts as low.
        // When gems rise above it, both the tooltip and its banner are hidden.
        if(PlayerPrefs.GetInt("GemPoints") <= lowGemThreshold){
            ShowTooltipEvent(EventTriggerType.LowGems);
            isGemTooltip = true;
        }
        else if(isGemTooltip){
            HideTooltipEvent(EventTriggerType.LowGems);
            HideTooltipEvent(EventTriggerType.LowGemsBanner);
            isGemTooltip = false;
        }
    }

    public void ShowTooltipEvent(EventTriggerType eventType){
        switch(eventType){
            case EventTriggerType.TrapUnlocked: //TrapUnlocked
            tooltipsMain[0].SetActive(true);
            break;

            case EventTriggerType.SpUnlocked: //SpAvailable
            tooltipsMain[1].SetActive(true);
            break;

            case EventTriggerType.OutOfPotions: //Out of Potions
            tooltipsMain[2].SetActive(true);
            break;

            case EventTriggerType.Journal: //Journal
            tooltipsMain[3].SetActive(true);
            break;

            case EventTriggerType.LowGems: //Low Gems
            // Low gems shows two objects, while hiding splits them between LowGems and
            // LowGemsBanner.
            tooltipsMain[4].SetActive(true);
            tooltipsMain[5].SetActive(true);
            break;
        }
    }

    public void HideTooltipEvent(EventTriggerType eventType, int delay = 0){
        switch(eventType){
            case EventTriggerType.TrapUnlocked: //TrapUnlocked
            tooltipsMain[0].SetActive(false);
            break;

            case EventTriggerType.SpUnlocked: //SpAvailable
            tooltipsMain[1].SetActive(false);
            break;

            case EventTriggerType.OutOfPotions: //Out of Potions
            // This tooltip fades out instead of being deactivated. A new TweenAlpha goes from 1 to
            // 0 over 0.2 seconds after delay seconds, and every call adds another component.
            TweenAlpha tween = tooltipsMain[2].AddComponent<TweenAlpha>();
            tween.from = 1;
            tween.to = 0;
            tween.duration = 0.2f;
            tween.delay = delay;
            break;

            case EventTriggerType.Journal: //Journal
            tooltipsMain[3].SetActive(false);
            break;

            case EventTriggerType.LowGems: //Low Gems
            tooltipsMain[4].SetActive(false);
            break;

            case EventTriggerType.LowGemsBanner: //Low Gems
            tooltipsMain[5].SetActive(false);
            break;
        }
    }
}
