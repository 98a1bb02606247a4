/*
 * Manages four trap slots. Start fills them from saved slot ids, matches them to prefabs and gives
 * the GUI their costs and icon names. Choosing a slot shows the matching grids, stops player
 * movement and spawns an off-screen preview, which hovered nodes then move. SpawnTrap charges gold
 * and puts the real trap on the node. Traps that allow rotation show arrows first, and the arrow
 * release snaps the facing and places the trap. Sell mode enables trap colliders so clicks refund
 * gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapHandler : MonoBehaviour {
	public TextAsset xmlTraps;
	public GameObject[] trapfabs;
	public GameObject[] trapfabsPreview;
	/// <summary>
	/// Entries are trap ids. A zero entry is filled from saved prefs in Start; a nonzero inspector
	/// value is kept.
	/// </summary>
	public int[] trapsToUse = new int[4];
	/// <summary>
	/// Indexed by slot 0 to 3 in step with trapsToUse; stays null when no prefab has the slot's id.
	/// </summary>
	private GameObject[] trapsChosen = new GameObject[4];
	private GameObject[] trapsChosenPreviews = new GameObject[4];
	public Material[] trapsMat;
	public float trapDeployRange;
	public GameObject directionalArrows;
	public EventTriggerCallback onTriggerEvent;
	public GridMap map;
	public GridMap map2;
	public GridWall mapWall;

	GameController game;
	WaveHandler waveHandler;
	AudioController audioController;
	GUIController guiController;
	/// <summary>
	/// Prefab of the slot being placed; while it is non-null, Spawning reports true.
	/// </summary>
	GameObject selectedTrap;
	Transform playerTransform;
	/// <summary>
	/// Live preview instance. It is parked at y = -500 while it is over no node.
	/// </summary>
	Transform draggingPreview;
	bool adjustTrapAfterSpawn;
	GridNode.NodeType previewTrapType;
	/// <summary>
	/// Node under the preview; placement only happens while this is set.
	/// </summary>
	GridNode previewNode;
	/// <summary>
	/// Colliders of placed traps; they stay disabled except in sell mode.
	/// </summary>
	ArrayList activeTraps = new ArrayList();
	/// <summary>
	/// trapType of each placed trap in order, duplicates kept; AchieveTraps reads it.
	/// </summary>
	List<string> usedTrapsIds = new List<string>();
	[HideInInspector]
	public bool removingTraps;
	public bool Spawning { get {
		if (selectedTrap != null) {
			return true;
		}
		return false;
	} }
	int[] trapcosts = new int[4];
	
	public delegate void EventTriggerCallback(GameObject obj, int eventCode);
	
	void Awake () {
		game = GetComponent<GameController>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		guiController = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();
		map = GameObject.FindGameObjectWithTag("Grid1").GetComponent<GridMap>();
		map2 = GameObject.FindGameObjectWithTag("Grid2").GetComponent<GridMap>();
		mapWall = GameObject.FindGameObjectWithTag("Grid3").GetComponent<GridWall>();
	}
	
	// Use this for initialization
	void Start () {
		string[] icons = new string[4];
		for (int i = 0; i < trapsToUse.Length; i++) {
			if (trapsToUse[i] == 0) {
				trapsToUse[i] = PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot(i.ToString()));
			}
		}
		for (int i = 0; i < trapsToUse.Length; i++) {
			// Every prefab is scanned, so if two share an id the later one wins.
			for (int j = 0; j < trapfabs.Length; j++) {
				TrapBehaviour trapBehaviour = trapfabs[j].GetComponent<TrapBehaviour>();
				if (trapBehaviour.trapId == trapsToUse[i].ToString()) {
					trapsChosen[i] = trapfabs[j];
					icons[i] = "Icon_Trap" + trapBehaviour.trapId;
					trapsChosenPreviews[i] = trapfabsPreview[j];
				} else {
					continue;
				}
			}
			if (trapsChosen[i] == null) {
				icons[i] = "TrapsSlots_Empty Slot";
			}
		}
		int cost_index = 0;
		foreach (var trap in trapsChosen) {
			if (trap == null) {
				trapcosts[cost_index] = 0;
				cost_index++;
				continue;
			}
			TrapBehaviour script = trap.GetComponent<TrapBehaviour>();
			if (script == null) {
				continue;
			}
			// Cost is read only after Init has loaded the trap's data from xmlTraps; empty slots
			// cost 0.
			script.Init(xmlTraps);
			trapcosts[cost_index] = script.Cost;
			cost_index++;
		}
		GUIController gui_script = GameObject.Find("GUI").GetComponent<GUIController>();
		gui_script.SetupCosts(trapcosts);
		gui_script.SetupIcons(icons);
		// Clear all colors
		foreach (Material mat in trapsMat) {
			mat.SetColor("_SellCol", Color.black);
		}
	}
	
	void ReleaseMovement () {
		game.player.AllowMove = true;
	}
	
	public void OnRotatePlacingTrap (Vector3 releasePoint) {
		if (draggingPreview == null ) {
			return;
		}
		// Only yaw is kept, snapped to the nearest quarter turn: 100° → 90, 200° → 180, 300° →
		// 270, and 340° or 30° → 0.
		Vector3 dir = releasePoint - draggingPreview.position;
		Quaternion rot = Quaternion.LookRotation(dir);
		Vector3 eulerRot = rot.eulerAngles;
		eulerRot.z = 0;
		eulerRot.x = 0;
		if (eulerRot.y > 45 && eulerRot.y <= 135) {
			eulerRot.y = 90;
		} else if (eulerRot.y > 135 && eulerRot.y <= 225) {
			eulerRot.y = 180;
		} else if (eulerRot.y > 225 && eulerRot.y <= 315) {
			eulerRot.y = 270;
		} else if (eulerRot.y > 315 || eulerRot.y <= 45) {
			eulerRot.y = 0;
		}
		rot = Quaternion.Euler(eulerRot);
		draggingPreview.transform.rotation = rot;
	}
	
	public void OnReleaseRotateTrap () {
		// Acts only while the arrows are shown. SpawnTrap must run first because it reads the
		// preview's rotation and previewNode before they are destroyed and cleared.
		if (directionalArrows.activeSelf) {
			directionalArrows.SetActive(false);
			SpawnTrap();
			Destroy(draggingPreview.gameObject);
			draggingPreview = null;
			previewNode = null;
			if (!game.player.stunned) {
				game.player.AllowMove = true;
			}
		}
	}
	
	public void OnClickTrap (GameObject goTrap) {
		if (!removingTraps) {
			return;
		}
		TrapBehaviour script = goTrap.GetComponent<TrapBehaviour>();
		if (script != null) {
			if (script.Used) {
				// A used trap refunds 75% rounded with RoundToInt; for example, cost 30 gives
				// 22.5, which rounds to 22. An unused trap refunds in full.
				game.goldAmount += Mathf.RoundToInt(script.Cost * 0.75f);
			} else {
				game.goldAmount += script.Cost;
			}
			audioController.PlayAudio("EarnGold");
			script.RemoveTrap();
			activeTraps.Remove(goTrap.GetComponent<Collider>());
			// removingTraps is still true here, so this call leaves sell mode after every sale.
			RemoveTraps();
		}
	}
	
	public void HideAllGrids () {
		if (map.activedGrid) {
			map.HideAll();
		}
		if (map2.activedGrid) {
			map2.HideAll();
		}
		if (mapWall.activedGridMain) {
			mapWall.HideAllMain();
		}
		if (mapWall.activedGridAux) {
			mapWall.HideAllAux();
		}
	}
	
	public void PreviewTrap (int trapIndex, bool isPressed) {
		// Press/release variant of OnPressTrap with a 1-based slot. During a wave, time runs at
		// 0.1 while the preview is held, and release restores 1.
		if (isPressed) {
			selectedTrap = trapsChosen[trapIndex - 1];
			if (selectedTrap == null) {
				return;
			}
			TrapBehaviour selectedTrapBehaviour = selectedTrap.GetComponent<TrapBehaviour>();
			if (selectedTrapBehaviour.Cost > game.goldAmount) {
				selectedTrap = null;
				return;
			}
			if (waveHandler.WaveStarted) {
				Time.timeScale = 0.1f;
			}
			guiController.SelectTrap(trapIndex);
			ShowAllNodes(true, selectedTrapBehaviour);
			adjustTrapAfterSpawn = selectedTrapBehaviour.allowRotation;
			game.player.AllowMove = false;
			SpawnTrapPreview(trapsChosenPreviews[trapIndex - 1]);
		} else {
			Time.timeScale = 1;
			HideAllGrids();
			guiController.SelectTrap(0);
			if (previewNode) {
				if (adjustTrapAfterSpawn) {
					// Rotatable traps are not placed here. The arrows appear 0.05 s later, and
					// placement waits for OnReleaseRotateTrap.
					Invoke("ShowDirectionalArrows", 0.05f);
				} else {
					SpawnTrap();
					Destroy(draggingPreview.gameObject);
					draggingPreview = null;
					game.player.AllowMove = true;
					previewNode = null;
				}
			} else {
				if (draggingPreview) {
					Destroy(draggingPreview.gameObject);
					draggingPreview = null;
				}
				game.player.AllowMove = true;
			}
		}
	}
	
	public void OnPressTrap (int trapIndex) {
		// The first press of any slot starts placement; the next press of any slot cancels it
		// rather than switching. A slot that is empty or costs more than the current gold leaves
		// nothing selected.
		if (selectedTrap == null) {
			selectedTrap = trapsChosen[trapIndex - 1];
			if (selectedTrap == null) {
				return;
			}
			TrapBehaviour selectedTrapBehaviour = selectedTrap.GetComponent<TrapBehaviour>();
			if (selectedTrapBehaviour.Cost > game.goldAmount) {
				selectedTrap = null;
				return;
			}
			previewTrapType = selectedTrapBehaviour.type;
			guiController.SelectTrap(trapIndex);
			ShowAllNodes(true, selectedTrapBehaviour);
			adjustTrapAfterSpawn = selectedTrapBehaviour.allowRotation;
			game.player.AllowMove = false;
			SpawnTrapPreview(trapsChosenPreviews[trapIndex - 1]);
		} else {
			ClearTrapSelection();
		}
	}
	
	public void OnReleaseTrap () {
		ClearTrapSelection();
	}
	
	void ShowDirectionalArrows () {
		directionalArrows.SetActive(true);
		directionalArrows.transform.position = draggingPreview.position;
	}
	
	void SpawnTrapPreview (GameObject trapToSpawn) {
		GameObject trapGO = Instantiate(trapToSpawn);
		draggingPreview = trapGO.transform;
		// Parked out of view until a node is hovered.
		draggingPreview.position = new Vector3(0, -500, 0);
	}
	
	void SpawnTrap () {
		TrapBehaviour selectedTrapBehaviour = selectedTrap.GetComponent<TrapBehaviour>();
		// Gold is charged here. selectedTrap is cleared at the end, which turns Spawning off.
		game.goldAmount -= selectedTrapBehaviour.Cost;
		Quaternion spawnRot = draggingPreview.rotation;
		// Wall traps take their yaw from the node's nodeRotation, not from the preview.
		if (selectedTrapBehaviour.type == GridNode.NodeType.Wall) {
			spawnRot.eulerAngles = new Vector3(spawnRot.eulerAngles.x, previewNode.nodeRotation, spawnRot.eulerAngles.z);
		}
		GameObject trapGO = Instantiate(selectedTrap, previewNode.transform.position, spawnRot) as GameObject;
		previewNode.PlaceTrapOnNode(trapGO, false);
		selectedTrapBehaviour = trapGO.GetComponent<TrapBehaviour>();
		selectedTrapBehaviour.activatedNode = previewNode;
		activeTraps.Add(trapGO.GetComponent<Collider>());
		usedTrapsIds.Add(selectedTrapBehaviour.trapType);
		// Kept unclickable until sell mode enables the collider.
		trapGO.GetComponent<Collider>().enabled = false;
		selectedTrapBehaviour.Init(xmlTraps);
		selectedTrap = null;
		if (onTriggerEvent != null) {
			onTriggerEvent(trapGO, 1);
		}
	}
	
	public void OnHoverNode (GridNode node) {
		// Ignored while the arrows are up, so the preview stays on its node while it is rotated.
		if (draggingPreview && !directionalArrows.activeSelf) {
			draggingPreview.position = node.transform.position;
			previewNode = node;
			Quaternion nodeRot = Quaternion.identity;
			nodeRot.eulerAngles = new Vector3(nodeRot.eulerAngles.x, previewNode.nodeRotation, nodeRot.eulerAngles.z);
			draggingPreview.rotation = nodeRot;
		}
	}
	
	public void OnClearHover () {
		if (draggingPreview && !directionalArrows.activeSelf) {
			draggingPreview.position = new Vector3(0, -500, 0);
			previewNode = null;
		}
	}
	
	public void ClearTrapSelection () {
		// Does nothing without a preview or while the arrows are up. Movement comes back 0.1 s
		// later through ReleaseMovement.
		if (draggingPreview && !directionalArrows.activeSelf) {
			HideAllGrids();
			guiController.SelectTrap(0);
			Destroy(draggingPreview.gameObject);
			previewTrapType = default(GridNode.NodeType);
			selectedTrap = null;
			previewNode = null;
			Invoke("ReleaseMovement", 0.1f);
		}
	}
	
	void ShowAllNodes (bool doShow, TrapBehaviour trap) {
		// Each grid is toggled, shown if hidden and hidden if shown. Size 1 ground traps use map,
		// size 2 ground traps use both maps, and size 2 wall traps use both wall grids; any other
		// type and size shows nothing.
		switch (trap.type) {
		case GridNode.NodeType.Ground:
			if (trap.Size == 1) {
				if (map.activedGrid) {
					map.HideAll();
				} else {
					map.ShowAll(true, false);
				}
			} else if (trap.Size == 2) {
				if (map.activedGrid) {
					map.HideAll();
				} else {
					map.ShowAll(false, false);
				}
				if (map2.activedGrid) {
					map2.HideAll();
				} else {
					map2.ShowAll(true, false);
				}
			}
			break;
		case GridNode.NodeType.Wall:
			if (trap.Size == 2) {
				if (mapWall.activedGridMain) {
					mapWall.HideAllMain();
				} else {
					mapWall.ShowAllMain(false);
				}
				if (mapWall.activedGridAux) {
					mapWall.HideAllAux();
				} else {
					mapWall.ShowAllAux(true);
				}
			}
			break;
		}
	}
	
	public void RemoveTraps () {
		// Sell mode can be neither entered nor left while a wave runs.
		if (waveHandler.WaveStarted) {
			return;
		}
		if (!removingTraps) {
			guiController.SelectSell(true);
			removingTraps = true;
			foreach (Collider col in activeTraps) {
				if (col == null) {
					continue;
				}
				col.enabled = true;
			}
			foreach (Material mat in trapsMat) {
				mat.SetColor("_SellCol", Color.blue);
			}
		} else {
			guiController.SelectSell(false);
			removingTraps = false;
			foreach (Collider col in activeTraps) {
				if (col == null) {
					continue;
				}
				col.enabled = false;
			}
			foreach (Material mat in trapsMat) {
				mat.SetColor("_SellCol", Color.black);
			}
		}
	}
	
	bool IsNodeInRange (Transform nodeTrans) {
		// The player transform is cached on first use. Only the height gap is checked: with range
		// 2, a node at y 3 and a player at y 1 are in range.
		if (playerTransform == null) {
			playerTransform = game.player.transform;
		}
		float yDif = Mathf.Abs(nodeTrans.position.y - playerTransform.position.y);
		if (yDif <= trapDeployRange) {
			return true;
		}
		return false;
	}
	
	public void AchieveTraps () {
		// Counts the leading run of the first type. For [A,A,B] the count is 2 of 3, so nothing
		// happens; for [A,A] it is 2 of 2, so the achievement is sent with type A.
		if (usedTrapsIds.Count <= 0) {
			return;
		}
		string firstType = usedTrapsIds[0];
		int sameTypeCount = 0;
		foreach (string trapType in usedTrapsIds) {
			if (firstType != trapType) {
				Debug.Log("Used more then 1 trapType");
				break;
			}
			sameTypeCount++;
		}
		Debug.Log(sameTypeCount + "/" + usedTrapsIds.Count + " -> " + activeTraps.Count);
		if (sameTypeCount == usedTrapsIds.Count) {
			Debug.Log("Used only one trap type: " + firstType);
			List<string> achievementKeys = new List<string>();
			achievementKeys.Add(AProperties.onlyOneTrapType);
			achievementKeys.Add(firstType);
			GameController.achievements.UpdateAchievements(achievementKeys, 1);
		}
	}
}
