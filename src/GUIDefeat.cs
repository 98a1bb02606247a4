/*
 * Runs the defeat screen. Init shows up to two achievements earned in the level, computes gems
 * from those achievements and the best kill streak, and saves gems, the combo record, experience
 * and character level to PlayerPrefs. Update then animates the XP bar from the old experience
 * toward the new total, and CheckLevelUp counts each level passed on the way. Start shows one
 * random consumable read from XML in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIDefeat : MonoBehaviour 
{
	public UILabel	lbl_WaveCon;	
	public UILabel lbl_Gems;
	public UILabel lbl_HighestCombo;
	public UILabel lbl_RecordCombo;

	public UILabel lbl_ExtraAchievements;

	public UISprite 	fill_XpBar;
	public UILabel lbl_LevelsReceived;

	public UIGrid 	achievementsGrid;

	public GameObject	achievementBlockPrefab;
	public GameObject	levelUp;

	public LoadScene	loading;

	private GameController		game;
	private AudioController		audioController;
	private WaveHandler		waveHandler;
	private RewardHandler		rewardHandler;
	private AchievementController	achievementController;

	private int	currentXp;
	private int	charLevel;
	private int	gemsEarned;

	/// <summary>
	/// curXp is the bar's animated value and targetXp the value it climbs to, both on a 0 to 100
	/// scale per level. levelsReceived counts the wraps past 100.
	/// </summary>
	private float	curXp;
	private float	targetXp;
	private bool	startEffect = true;
	private int	levelsReceived;

	public TextAsset xmlConsumables;
	public Transform itemParent;
	public GameObject itemPrefab;
	private List<List<string>> consumableInfo;

	void Awake() {
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		rewardHandler = game.GetComponent<RewardHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		achievementController = game.GetComponent<AchievementController>();

		XMLHandler xmlHandler = new XMLHandler(xmlConsumables);
		consumableInfo = xmlHandler.GetAllConsumablesFromXml();
	}

	// Use this for initialization
	void Start () {
		ShowItem();
	}

	// Update is called once per frame
	void Update () {
		if(startEffect) {
			// The bar fills at 40 points per second, so a full level takes 2.5 seconds.
			curXp += Time.deltaTime * 40;
			fill_XpBar.fillAmount = curXp / 100F;
			// Example: start 80 with target 130. The bar reaches 100 and wraps to 0, and
			// CheckLevelUp lowers the target to 30 and shows "+1". The bar then stops at 30.
			if(curXp >= 100) {
				curXp = 0;
				CheckLevelUp();
			}
			if(curXp >= targetXp) {
				curXp = targetXp;
				startEffect = false;
			}
		}
	}

	public void Init() {
		// Runs first because it adds the achievement gems to gemsEarned before the combo gems and
		// the saved total are computed.
		ShowAchievements();
		audioController.PlayAudio("Reward");
		lbl_WaveCon.text = waveHandler.WaveCurrentNum.ToString();

		currentXp = PlayerPrefs.GetInt("xpPoints");
		curXp = currentXp;
		fill_XpBar.fillAmount = curXp / 100F;

		lbl_HighestCombo.text = game.highestKillStreak.ToString();
		int highestComboRecord = PlayerPrefs.GetInt("HighestKillStreak");
		// The label shows the stored record from before this game. A new best is saved after it.
		lbl_RecordCombo.text = highestComboRecord.ToString();
		if(game.highestKillStreak > highestComboRecord) {
			PlayerPrefs.SetInt("HighestKillStreak", game.highestKillStreak);
		}

		// Example: 2 achievements at 5 gems each plus a streak of 4 at 2 gems per combo gives 10 +
		// 8 = 18.
		gemsEarned += game.highestKillStreak * rewardHandler.gemsPerCombo;
		int xpEarned = game.xpPerLose;

		lbl_Gems.text = gemsEarned.ToString();
		int total = PlayerPrefs.GetInt("GemPoints") + gemsEarned;
		PlayerPrefs.SetInt("GemPoints", total);

		charLevel = PlayerPrefs.GetInt( PrefsKeys.CharLevel(CharController.heroId) );
		// At the level cap no experience is added and level and xpPoints are not written.
		if(charLevel < CharController.maxCharLevel) {
			currentXp += xpEarned;
			targetXp = currentXp;
			// Each 100 points becomes one level, for example 80 + 50 = 130 becomes one level with
			// 30 points left.
			while(currentXp >= 100) {
				currentXp -= 100;
				charLevel ++;
			}
			PlayerPrefs.SetInt( PrefsKeys.CharLevel(CharController.heroId), charLevel);
			PlayerPrefs.SetInt("xpPoints", currentXp);
		}

		PlayerPrefs.Save();
	}

	public void OnClickPowerUp() {
		PlayerPrefs.SetInt("OpenShop", 1);
		OnClickMenu();
	}

	public void OnClickReplay() {
		Time.timeScale = 1;
		GameController.isPaused = false;
		// Example: levelId 3 reloads the scene "Level3". Time scale is reset first so the new
		// scene does not start frozen.
		loading.LoadLevelScene("Level" + waveHandler.levelId.ToString());
	}

	public void OnClickMenu() {
		GameController.isPaused = false;
		loading.LoadLevelScene("MapMenu");
	}

	private void CheckLevelUp() {
		if(targetXp >= 100) {
			targetXp -= 100;
			levelsReceived ++;
			lbl_LevelsReceived.text = "+" + levelsReceived.ToString();
			
			levelUp.SetActive(true);
		}
	}

	private void ShowItem() {
		GameObject itemGO = Instantiate(itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		itemGO.transform.parent = itemParent;
		itemGO.transform.localScale = Vector3.one;
		itemGO.transform.localPosition = Vector3.zero;

		StoreItem item = itemGO.GetComponent<StoreItem>();
		// The integer overload excludes the upper bound, so any index from 0 to Count-1 can be
		// picked.
		int i = Random.Range(0, consumableInfo.Count);
		item.Init(null, consumableInfo[i]);
	}

	private void ShowAchievements() {
		List<Achievement> achievements = achievementController.unlockedAchievementsOnLevel;
		int acCount = achievements.Count;
		if(acCount <= 0) return;

		// Example: 5 achievements show the last two (indexes 4 and 3) and the text "+ 3
		// others...". Gems are added only for the blocks shown.
		int others = achievements.Count - 2;
		if(others > 0) {
			lbl_ExtraAchievements.text = "+ " + others + " others...";
		}

		for(int i=0; i<2; i++) {
			acCount --;
			if(acCount >= 0) {
				// The block is placed at its local origin under the grid, and Reposition then lays
				// out all blocks.
				GameObject blockGO = Instantiate(achievementBlockPrefab, new Vector3(0, 5000, 0), Quaternion.identity) as GameObject;
				blockGO.transform.parent = achievementsGrid.transform;
				blockGO.transform.localPosition = Vector3.zero;
				blockGO.transform.localScale = Vector3.one;

				RewardAchievementBlock block = blockGO.GetComponent<RewardAchievementBlock>();
				gemsEarned += rewardHandler.gemsPerAchievement;
				block.Init(rewardHandler.gemsPerAchievement, achievements[acCount].Title);
			}
		}
		achievementsGrid.Reposition();
	}
}
