/*
 * Shows tutorial tooltips: numbered step tips at two levels, and event tips raised by callbacks
 * from the game controller, trap handler and player. Start hooks the first two only when no other
 * listener is set, and the game controller's event 1 supplies the player that the player callbacks
 * read. Most event tips show once, remembered through CompletedEvent keys in PlayerPrefs, and fade
 * out after delayTooltipEvent.
 */
using UnityEngine;

public class GUITutorial : MonoBehaviour {

	/// <summary>
	/// Listeners receive the sender object and an event code; OnClickNextTutorial sends code 1.
	/// </summary>
	public delegate void EventTriggerCallback (GameObject obj, int eventCode);
	
	/// <summary>
	/// Enum values are not tooltipEvents indices; ShowTooltipEvent and HideTooltipEvent map them,
	/// for example Minimap to slot 6 and Death to slot 0.
	/// </summary>
	public enum EventTriggerType : int {
		Minimap = 0,
		Death = 1,
		Skill1 = 2,
		Skill2 = 3,
		DirectionalTrap = 4,
		LowHp = 5,
		LowMp = 6
	}
	
	public int		delayTooltipEvent;
	public GameObject[] tooltipL1;
	public GameObject[] tooltipL2;
	public GameObject[] tooltipEvents;
	public GameObject hudPlayerCard;
	public GameObject hudPotions;
	public GameObject hudActionBtn;
	public UISprite hudDPad;
	public GameObject hudMinimap;
	public GameObject hudTrapDock;
	public GameObject hudBag;
	public GameObject hudReleaseWave;
	public GameObject hudSkill1;
	public GameObject hudSkill2;
	
	Player player;
	
	public EventTriggerCallback onTriggerEvent;
	
	void Start () {
		GameController game = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController>();
		// An existing delegate is left in place, so this object receives these events only when
		// nothing registered first.
		if (game.onTriggerEvent == null) {
			game.onTriggerEvent = new GameController.EventTriggerCallback(CallbackGameController);
		}
		TrapHandler trap = game.GetComponent<TrapHandler>();
		if (trap.onTriggerEvent == null) {
			trap.onTriggerEvent = new TrapHandler.EventTriggerCallback(CallbackTrapHandler);
		}
	}
	
	public void OnClickNextTutorial () {
		if (onTriggerEvent != null) {
			onTriggerEvent (gameObject, 1);
		}
	}
	
	// Callback from GameController Script
	public void CallbackGameController (GameObject obj, int eventCode) {
		switch (eventCode) {
		case 1:
			// Event 1 must arrive before any player event, since CallbackPlayer reads player
			// directly.
			GameController game = obj.GetComponent<GameController>();
			player = game.player;
			break;
		case 2:
			
			break;
		}
	}
	// Callback from TrapHandler Script
	public void CallbackTrapHandler (GameObject obj, int eventCode) {
		switch (eventCode) {
		case 1:
			TrapBehaviour trap = obj.GetComponent<TrapBehaviour>();
			// Only rotatable traps trigger this tip, and only the first time.
			if (trap.allowRotation && PlayerPrefs.GetInt ("CompletedEvent1") == 0) {
				ShowTooltipEvent (EventTriggerType.DirectionalTrap);
				HideTooltipEvent (EventTriggerType.DirectionalTrap, delayTooltipEvent);
				PlayerPrefs.SetInt ("CompletedEvent1", 1);
			}
			break;
		}
	}
	// Callback from Player Script
	public void CallbackPlayer (GameObject obj, int eventCode) {
		switch (eventCode) {
		case (int) FxTrigger.FxCode.Attack:

			break;
		case (int) FxTrigger.FxCode.AttackCollide:

			break;
		case (int) FxTrigger.FxCode.Attacked:
			// Requires health above zero and at or below the threshold, so the tip is not shown at
			// zero health.
			if (player.HealthPercent <= GameController._lowLifeThreshold && player.HealthPercent > 0) {
				if (PlayerPrefs.GetInt ("CompletedEvent2") == 0) {
					ShowTooltipEvent (EventTriggerType.LowHp);
					HideTooltipEvent (EventTriggerType.LowHp, delayTooltipEvent);
					PlayerPrefs.SetInt ("CompletedEvent2", 1);
				}
			}
			break;
		case (int) FxTrigger.FxCode.Skill1:
			// Both skills share CompletedEvent3, so the low-mana tip appears once whichever skill
			// triggers it.
			if (player.ManaPercent <= GameController._lowManaThreshold) {
				if (PlayerPrefs.GetInt ("CompletedEvent3") == 0) {
					ShowTooltipEvent (EventTriggerType.LowMp);
					HideTooltipEvent (EventTriggerType.LowMp, delayTooltipEvent);
					PlayerPrefs.SetInt ("CompletedEvent3", 1);
				}
			}
			break;
		case (int) FxTrigger.FxCode.Skill2:
			if (player.ManaPercent <= GameController._lowManaThreshold) {
				if (PlayerPrefs.GetInt ("CompletedEvent3") == 0) {
					ShowTooltipEvent (EventTriggerType.LowMp);
					HideTooltipEvent (EventTriggerType.LowMp, delayTooltipEvent);
					PlayerPrefs.SetInt ("CompletedEvent3", 1);
				}
			}
			break;
		case (int) FxTrigger.FxCode.Death:
			// The death tip has no flag or hide call here, so it shows on every death and is not
			// faded by this method.
			ShowTooltipEvent (EventTriggerType.Death);
			break;
		}
	}
	
	public void ShowTooltipLevel1 (int tipId) {
		// Tip ids are 1-based; id 1 is array slot 0.
		tooltipL1[tipId-1].SetActive (true);
	}
	public void HideTooltipLevel1 (int tipId, int delay = 0) {
		// The collider is turned off so the fading tip stops taking clicks; the object stays
		// active at zero alpha.
		tooltipL1[tipId-1].GetComponent<Collider>().enabled = false;
		TweenAlpha alpha = tooltipL1[tipId-1].AddComponent<TweenAlpha>();
		alpha.from 		 = 1;
		alpha.to 		 = 0;
		alpha.duration 	 = 0.2f;
		alpha.delay		 = delay;
	}
	
	public void ShowTooltipLevel2 (int tipId) {
		tooltipL2[tipId-1].SetActive (true);
	}
	public void HideTooltipLevel2 (int tipId, int delay = 0) {
		TweenAlpha alpha = tooltipL2[tipId-1].AddComponent<TweenAlpha>();
		alpha.from 		 = 1;
		alpha.to 		 = 0;
		alpha.duration 	 = 0.2f;
		alpha.delay		 = delay;
	}
	
	public void ShowTooltipEvent (EventTriggerType eventType) {
		switch (eventType) {
		case EventTriggerType.Death:
			tooltipEvents[0].SetActive (true);
			break;
		case EventTriggerType.Skill1:
			tooltipEvents[1].SetActive (true);
			break;
		case EventTriggerType.Skill2:
			tooltipEvents[2].SetActive (true);
			break;
		case EventTriggerType.DirectionalTrap:
			tooltipEvents[3].SetActive (true);
			break;
		case EventTriggerType.LowHp:
			tooltipEvents[4].SetActive (true);
			break;
		case EventTriggerType.LowMp:
			tooltipEvents[5].SetActive (true);
			break;
		case EventTriggerType.Minimap:
			tooltipEvents[6].SetActive (true);
			break;
		}
	}
	
	public void HideTooltipEvent (EventTriggerType eventType, int delay = 0) {
		int indexTooltip = 0;
		switch (eventType) {
		case EventTriggerType.Death:
			indexTooltip = 0;
			break;
		case EventTriggerType.Skill1:
			indexTooltip = 1;
			break;
		case EventTriggerType.Skill2:
			indexTooltip = 2;
			break;
		case EventTriggerType.DirectionalTrap:
			indexTooltip = 3;
			break;
		case EventTriggerType.LowHp:
			indexTooltip = 4;
			break;
		case EventTriggerType.LowMp:
			indexTooltip = 5;
			break;
		case EventTriggerType.Minimap:
			indexTooltip = 6;
			break;
		}
		// Any earlier fade on the same tip is removed before a new one is added, so repeated hides
		// do not stack tweens.
		TweenAlpha destroyTween = tooltipEvents[indexTooltip].GetComponent<TweenAlpha>();
		if (destroyTween != null) {
			Destroy (destroyTween);
		}
		// Fades alpha from 1 to 0 over 0.2 seconds after delay; the object itself stays active.
		TweenAlpha alpha = tooltipEvents[indexTooltip].AddComponent<TweenAlpha>();
		alpha.from 		 = 1;
		alpha.to 		 = 0;
		alpha.duration 	 = 0.2f;
		alpha.delay		 = delay;
	}
}
