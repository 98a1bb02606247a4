/*
 * Runs the level-2 tutorial. Awake hooks callbacks into the game controller and wave handler, then
 * reads a per-level prefs flag: if it is 1 the object shuts itself off, otherwise it turns on
 * tutorial mode, hides the second-skill HUD and writes the flag at once. Wave events then unlock
 * the second skill at wave 1 and show a timed bag tooltip at a chosen wave.
 */
using UnityEngine;

public class TutorialLevel2 : MonoBehaviour {

	public int delayTooltip;
	/// <summary>
	/// If this is 1, the wave-1 branch is taken first, so the bag tooltip never shows.
	/// </summary>
	public int waveToShowBagPopup;

	//	REferences
	private GameController game;
	private GUIController guiController;
	private GUITutorial guiTutorial;

	// Use this for initialization
	void Awake () {
		//	GUI
		guiTutorial = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUITutorial>();
		guiController = guiTutorial.GetComponent<GUIController>();

		//	GameController	
		GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
		if(gameController != null) {
			game = gameController.GetComponent<GameController> ();
			// Plain assignment replaces any callback already set on the game controller.
			game.onTriggerEvent = new GameController.EventTriggerCallback(CallbackGameController);
		}

		//	WaveHandler
		GameObject waveHandlerRef = GameObject.FindGameObjectWithTag("WaveHandler");
		WaveHandler waveHandler = waveHandlerRef.GetComponent<WaveHandler>();
		waveHandler.onTriggerEvent = new WaveHandler.EventTriggerCallback(CallbackWaveHandler);

		//	Get preferences
		int status = PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedLevel(waveHandler.levelId));

		if(status == 1) {
			gameObject.SetActive(false);
			this.enabled = false;
		} else {
			//	Tutorial no completado: habilito el tutorial.
			game.tutorialActive = true;
			game.GetComponent<InputHandler>().allowInput = true;
			guiTutorial.hudSkill2.SetActive(false);

			// The flag is written when the tutorial starts, so leaving the level early still
			// counts it as seen.
			PlayerPrefs.SetInt(PrefsKeys.TutorialCompletedLevel(waveHandler.levelId), 1);	//	Tutorial USED!
		}
	}

	public void CallbackGameController(GameObject obj, int eventCode) {
		switch(eventCode) {
		case GameController.EventTriggerCode.PAUSE:
			// Player events only reach CallbackPlayer after the first pause event.
			game.player.onTriggerEvent = CallbackPlayer;
			break;
		// Records, per hero id, that the second skill has been used.
		case GameController.EventTriggerCode.SKILL2_USE:
			//	Listo para registrar la activacion de habilidad en caso de que no exista.
			PlayerPrefs.SetInt(PrefsKeys.Skill2StatusByHero(CharController.heroId.ToString()), 1);
			break;
		}	
	}

	public void CallbackWaveHandler(GameObject obj, int eventCode) {
		switch(eventCode) {
		case WaveHandler.EventTriggerCode.NEXT_WAVE:

			WaveHandler waveHandler = obj.GetComponent<WaveHandler>();
			
			//	Activo la habilidad especial en la horda 1
			if(waveHandler.WaveCurrentNum == 1) {
				game.player.UnlockedSkill2 = true;

				//	HUD
				guiTutorial.hudSkill2.SetActive(true);
				// The tooltip is shown and then hidden after delayTooltip.
				guiTutorial.ShowTooltipEvent(GUITutorial.EventTriggerType.Skill2);

				//	Quito el tooltip
				guiTutorial.HideTooltipEvent(GUITutorial.EventTriggerType.Skill2, delayTooltip);
			}
			else if(waveHandler.WaveCurrentNum == waveToShowBagPopup) {
				
				guiTutorial.ShowTooltipLevel2(1);
				guiTutorial.HideTooltipLevel2(1, delayTooltip);
			}		
			break;
		case WaveHandler.EventTriggerCode.END_WAVE:
			break;
		}	
	}


	public void CallbackPlayer(GameObject obj, int eventCode) {
		switch(eventCode) {
		case CharController.EventTriggerCode.HIT:
			break;
		case CharController.EventTriggerCode.DEATH:
			break;
		}	
	}

}
