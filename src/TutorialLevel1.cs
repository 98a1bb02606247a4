/*
 * Drives the first level's guided tutorial by hooking its own callbacks into the wave, camera
 * drag, game, trap and tutorial GUI components, then stepping through numbered tooltips while
 * revealing HUD pieces one at a time. Early tooltips advance by playing the next camera animation,
 * and after camera event 3 by direct index handling. At set points it waits for a wave release, a
 * camera drag or zoom, or a player attack before going on, tracked by the three waiting flags.
 */
using UnityEngine;

public class TutorialLevel1 : MonoBehaviour
{
	public int delayTooltip;
	public int delayFadeTime;

	[Tooltip("Time before the attack tooltip show after the wave starts.")]
	public int attackTooltipDelayTime;

	/// <summary>
	/// waitingWaveRelease and waitingAttack make a continue click stop after counting, until the
	/// wave or attack callback clears them and advances instead.
	/// </summary>
	private bool waitingWaveRelease = false;
	private bool waitingAttack = false;
	/// <summary>
	/// Set at tooltip 7; only the first camera drag or zoom afterwards hides the minimap tooltip
	/// early.
	/// </summary>
	private bool waitingCamRotation = false;

	private GameController game;
	private GUIController guiController;
	private GUITutorial guiTutorial;
	private CameraAnimTrigger camAnim;
	private WaveHandler wave;

	/// <summary>
	/// True while continue clicks advance by playing the next camera animation; camera event 3 sets
	/// it false.
	/// </summary>
	private bool cameraMovement = true;

	/// <summary>
	/// One-based index of the tooltip currently shown; incremented on each continue click.
	/// </summary>
	private int tooltipIndex = 1;

	void Awake()
	{
		GameObject gameControllerObj = GameObject.FindGameObjectWithTag("GameController");
		GameObject waveHandlerObj = GameObject.FindGameObjectWithTag("WaveHandler");
		wave = waveHandlerObj.GetComponent<WaveHandler>();
		wave.onTriggerEvent = CallbackWaveHandler;

		camAnim = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraAnimTrigger>();
		camAnim.GetComponent<CameraDrag>().onTriggerEvent = CallbackCamDrag;

		if(gameControllerObj != null)
		{
			game = gameControllerObj.GetComponent<GameController>();
			game.onTriggerEvent = CallbackGameController;
			gameControllerObj.GetComponent<TrapHandler>().onTriggerEvent = CallbackTrapHandler;

			game.tutorialActive = true;
		}

		guiTutorial = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUITutorial>();
		guiController = guiTutorial.GetComponent<GUIController>();
		
		guiTutorial.onTriggerEvent = CallbackGUITutorial;
	}

	void Start()
	{
		int tutorialCompleted = PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedLevel(wave.levelId));

		// A stored 1 means the tutorial already ran on this level, so the player is asked whether
		// to repeat it instead of it starting directly.
		if(tutorialCompleted == 1)
		{
			camAnim.GetComponent<CameraMove>().followTarget = true;
			
			guiController.enabled = false;
			guiController.repeatTutorial.Init(OnTutorialPopupEvent);
		}
		else
			Setup();
	}
	
	public void OnTutorialPopupEvent(int eventCode)
	{
		guiController.enabled = true;
		
		// Code 1 replays the tutorial; any other code ends it and gives input, movement and camera
		// follow back to the player before switching this object off.
		if(eventCode == 1)
		{
			Setup();
		}
		else
		{
			game.tutorialActive = false;
			guiController.SetupSkillStatus();
			
			game.GetComponent<InputHandler>().allowInput = true;
			gameObject.SetActive(false);
			enabled = false;
			
			game.player.AllowMove = true;
			
			camAnim.GetComponent<CameraMove>().followTarget = true;
		}
	}

	private void Setup()
	{
		// The completion flag is written when setup begins, not at the end, so any later load of
		// this level shows the repeat popup.
		GameObject waveObj = GameObject.FindGameObjectWithTag("WaveHandler");
		WaveHandler wave = waveObj.GetComponent<WaveHandler>();

		// disable htud components
		guiTutorial.hudActionBtn.SetActive(false);
		guiTutorial.hudDPad.enabled = false;
		guiTutorial.hudBag.SetActive(false);
		guiTutorial.hudMinimap.SetActive(false);
		guiTutorial.hudPlayerCard.SetActive(false);
		guiTutorial.hudPotions.SetActive(false);
		guiTutorial.hudTrapDock.SetActive(false);
		guiTutorial.hudReleaseWave.SetActive(false);
		guiTutorial.hudSkill1.SetActive(false);
		guiTutorial.hudSkill2.SetActive(false);
		
		// store that the tutorial completed shown
		PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedLevel(wave.levelId), 1);
		
		if(game.player != null)
		{
			// avoid user walking
			game.player.AllowMove = false;
		}

		StartCameraRide();
	}

	private void StartCameraRide()
	{
		camAnim.GetComponent<CameraMove>().followTarget = false;

		camAnim = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraAnimTrigger>();
		camAnim.Init(OnCameraAnimationEvent);
	}

	public void OnCameraAnimationEvent(int eventCode)
	{
		// Every code shows the tooltip at the current index; code 3 also ends camera-driven
		// advancing and shows the player card.
		switch (eventCode)
		{
			case 1:
				guiTutorial.ShowTooltipLevel1(tooltipIndex);
				break;
			
			case 2:

				guiTutorial.ShowTooltipLevel1(tooltipIndex);
				break;

			// rotate
			case 3:
				
				cameraMovement = false;

				guiTutorial.hudPlayerCard.SetActive(true);

				guiTutorial.ShowTooltipLevel1(tooltipIndex);
				break;
		}
	}

	private void ShowTooltipByIndex(int index)
	{
		guiTutorial.ShowTooltipLevel1(index);
		// Only indices 5 and 7 reveal extra HUD; index 7 hands control to the player and starts
		// waiting for a camera rotation and a wave release.
		switch (index) 
		{
			// unlock trap + minimal + release wave + move
			case 5:

				guiTutorial.hudTrapDock.SetActive(true);
				
				break;

			// open minimap + cam rotation + skill
			case 7:
				
				guiTutorial.hudMinimap.SetActive(true);
				
				guiTutorial.ShowTooltipEvent(GUITutorial.EventTriggerType.Minimap);
				guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, delayTooltip);

				waitingCamRotation = true;
				waitingWaveRelease = true;

				guiTutorial.hudReleaseWave.SetActive(true);

				guiTutorial.hudDPad.enabled = true;

				if(game.player != null)
				{
					game.player.AllowMove = true;
				}

				camAnim.GetComponent<Animation>().enabled = false;
				camAnim.GetComponent<CameraMove>().followTarget = true;

				// enable user interaction (allow spawn traps on grid + push monster)
				game.GetComponent<InputHandler>().allowInput = true;
				break;
		}
	}

	private void ShowAttackTooltip()
	{
		waitingAttack = true;

		guiTutorial.hudActionBtn.SetActive(true);
		guiTutorial.hudPotions.SetActive(true);

		guiTutorial.ShowTooltipLevel1(8);
	}

	public void CallbackGUITutorial(GameObject obj, int eventCode)
	{
		switch (eventCode)
		{
			// when clicked to go on
			case 1:
				guiTutorial.HideTooltipLevel1(tooltipIndex, delayFadeTime);
			
				tooltipIndex++;

				// Example: after tooltip 7 sets waitingWaveRelease, a click hides it, moves the
				// index to 8 and returns here; the wave start callback then shows the attack
				// tooltip.
				if(waitingAttack || waitingWaveRelease) // wait for minimap opening
					return;
			
				if(tooltipIndex <= guiTutorial.tooltipL1.Length)
				{
					if(cameraMovement)
						camAnim.PlayNextAnim();
					else
						ShowTooltipByIndex(tooltipIndex);
				}

				break;
		}
	}

	public void CallbackCamDrag(GameObject obj, int eventCode)
	{
		// Drag (1) and zoom (2) are handled alike: the first one after tooltip 7 hides the minimap
		// tooltip at once.
		switch (eventCode)
		{
			// drag cam
			case 1:

				if(waitingCamRotation)
				{
					waitingCamRotation = false;
					guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, 0);
				}
				break;
			
			// zoom cam
			case 2:
				
				if(waitingCamRotation)
				{
					waitingCamRotation = false;
					guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Minimap, 0);
				}
				break;
		}
	}

	public void CallbackGameController(GameObject obj, int eventCode)
	{
		guiTutorial.CallbackGameController(obj, eventCode);

		// Code 1 is where CallbackPlayer gets registered, so player attack events reach this class
		// only after it.
		switch (eventCode)
		{
			// when the tutorial map first released
			case 1:
				
				// register callback to the player
				game.player.onTriggerEvent = CallbackPlayer;

				// avoid the user to move (he wll only be able to move after attack to kill the monsters inside the portal)
				game.player.AllowMove = false;

				camAnim.GetComponent<CameraMove>().followTarget = false;
				break;

			// show tooltip when the skill is available
			case 2:

				// store the skill as unlocked for the current hero
				PlayerPrefs.SetInt(PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()), 1);
				break;
		}
	}

	// event called when a trap is selected
	public void CallbackTrapHandler(GameObject obj, int eventCode)
	{
		guiTutorial.CallbackTrapHandler(obj, eventCode);

		switch (eventCode)
		{
			// unscheduled
			case 1:
				break;
		}
	}

	public void CallbackWaveHandler(GameObject obj, int eventCode)
	{
		switch (eventCode)
		{
			// unscheduled
			case 1:

				break;

			// after wave start
			case 2:
				
				if(waitingWaveRelease)
				{
					waitingWaveRelease = false;

					// Example: if the wave starts while tooltip 7 is still open (index 7), one
					// continue step runs, now without the early return; if the player already
					// clicked on (index 8), it is skipped.
					if(tooltipIndex < 8) // will not call the next tooltip when user touching the map
						CallbackGUITutorial(null, 1);

					// Invoke takes seconds, so the attack tooltip appears attackTooltipDelayTime
					// seconds after the wave starts.
					Invoke("ShowAttackTooltip", attackTooltipDelayTime);
				}
				else
				{
					WaveHandler wave = obj.GetComponent<WaveHandler>();
					// Outside the wave-release wait, the second wave unlocks the first skill and
					// briefly shows its tooltip.
					if(wave.WaveCurrentNum == 2)
					{
						game.player.UnlockedSkill1 = true;
						guiTutorial.hudSkill1.SetActive(true);

						guiTutorial.ShowTooltipEvent(GUITutorial.EventTriggerType.Skill1);
						guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Skill1, delayTooltip);
					}
				}

				
				break;
				
			// when all waves are complete
			case 3:
				break;
		}
	}

	public void CallbackPlayer(GameObject obj, int eventCode)
	{
		guiTutorial.CallbackPlayer(obj, eventCode);

		switch (eventCode)
		{
			// when attack
			case 1:
				if(waitingAttack)
				{
					waitingAttack = false;
					// An attack at index 8 continues past the attack tooltip to index 9; a higher
					// index is left alone.
					if(tooltipIndex < 9) // show next tooltip if it was the last one
						CallbackGUITutorial(null, 1);
				}
				break;
			
			// when receive damage
			case 2:
				break;
		}
	}
}
