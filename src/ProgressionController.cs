/*
 * Drives the level map. It totals the saved stars, sets up one pin per level, colors the levels
 * reached so far and animates the newest unlock. It then selects the current level's pin and shows
 * its name and description. Awake sums the stars before Start runs so the static total is ready
 * for the menu. In Start, pin setup has to follow loading the level XML.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressionController : MonoBehaviour {
	public static int totalStars;
	public TextAsset xmlLevelsInfo;
	public UISprite[] sprs_coloredLevels;
	public LevelPinItem[] pins_Levels;
	public Transform pinMarker;

	/// <summary>
	/// Star totals cover this fixed count, which is separate from the number of pins.
	/// </summary>
	private int totalLevels = 10;
	private int currentMapLevel;
	private int[] starsOnLevel;
	public LevelPinItem selectedPin;
    public UILabel lbl_LevelName;
    public UILabel lbl_LevelDescription;
    private GameObject levelInfo;
    private bool animating = false;

	private List<List<string>> levelsInfo;

    void Awake(){
        levelInfo = lbl_LevelDescription.transform.parent.gameObject;
		levelInfo.SetActive(false);
		CheckStars();
    }

	void Start () {
		XMLHandler xmlHandler = new XMLHandler(xmlLevelsInfo);
		levelsInfo = xmlHandler.GetAllLevelsInfoFromXml();

		// A map level of 0, as on first launch, is raised to the profile level (1 from the first
		// play) by CheckColorMap before the index below.
		currentMapLevel = PlayerPrefs.GetInt("SceneryLevelMap");
		CheckMapPin();

		CheckColorMap();
		OnClickPinEvent(pins_Levels[currentMapLevel-1]);
	}

	public void CheckStars(){
		totalStars = 0;
		starsOnLevel = new int[totalLevels];
		for(int i=0; i < totalLevels; i++){
			starsOnLevel[i] = PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(i+1));
			totalStars += starsOnLevel[i];
		}
	}

	public void CheckColorMap(){
		// Only levels reached before this call are made opaque; a newly unlocked level fades in
		// through AnimateLevelUnlock. For example, map 2 with profile 3 colors levels 1 and 2,
		// saves 3 and animates level 3.
		for(int i=0; i < currentMapLevel; i++){
			Color c = sprs_coloredLevels[i].color;
			c.a = 1;
			sprs_coloredLevels[i].color = c;
		}

		// A win of the last level sets the profile one past it; the map stops at its last level.
		int currentProfileLevel = Mathf.Min(PlayerPrefs.GetInt("SceneryLevelProfile"), pins_Levels.Length);
		if(currentProfileLevel > currentMapLevel){
			currentMapLevel = currentProfileLevel;
			PlayerPrefs.SetInt("SceneryLevelMap", currentMapLevel);

			AnimateLevelUnlock(currentProfileLevel);
		}
	}

	public void AnimateLevelUnlock(int levelId){
		animating = true;

		TweenAlpha tween = sprs_coloredLevels[levelId-1].gameObject.AddComponent<TweenAlpha>();
		tween.from = 0;
		tween.to = 1;
		tween.duration = 0.3f;
		tween.delay = 0.2f;

		// The banner slides to its local origin after the level fades in, ending at 0.7 seconds,
		// and its finish handler reveals the pin marker.
		TweenPosition bannerTween = pins_Levels[levelId-1].banner.gameObject.AddComponent<TweenPosition>();
		bannerTween.from = pins_Levels[levelId-1].banner.localPosition;
		bannerTween.to = Vector3.zero;
		bannerTween.duration = 0.2f;
		bannerTween.delay = 0.5f;
		bannerTween.AddOnFinished(new EventDelegate.Callback(OnFinishAnimation));

        // CheckMapPin ran before the map level was raised, so this pin did not get ShowPin; its
        // collider is enabled here instead.
        pins_Levels[levelId-1].myCollider.enabled = true;
	}

	public void OnFinishAnimation(){
		animating = false;
		pinMarker.gameObject.SetActive(true);
	}

	public void CheckMapPin(){
		for(int i=0; i < pins_Levels.Length; i++){
			int starsPontuation = PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(i+1));
			pins_Levels[i].Init(OnClickPinEvent, levelsInfo[i], starsPontuation);

			if(i < currentMapLevel)
				pins_Levels[i].ShowPin();
		}
	}

	public void OnClickPinEvent(LevelPinItem pin){
		selectedPin = pin;
        RefreshLevelInfo();
	}

    public void RefreshLevelInfo(){
        lbl_LevelName.text = selectedPin.levelName;
        lbl_LevelDescription.text = selectedPin.levelDescription;

        // During an unlock animation the marker stays hidden until OnFinishAnimation; otherwise it
        // is shown immediately.
        if(!animating)
        	OnFinishAnimation();

        pinMarker.position = selectedPin.transform.position;
        levelInfo.SetActive(true);
    }
}
