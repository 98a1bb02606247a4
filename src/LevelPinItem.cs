using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A level's pin on the map: holds the level's data, shows its stars and reports clicks. A pin
/// takes clicks once its level is open (ShowPin, or the unlock animation of ProgressionController).
/// </summary>
public class LevelPinItem : MonoBehaviour {

	public delegate void PinClickedDelegate(LevelPinItem pin);

	public Transform banner;
	public Collider myCollider;
	public Star[] stars;

	[HideInInspector] public int levelId;
	[HideInInspector] public string levelName;
	[HideInInspector] public string levelDescription;

	private PinClickedDelegate onPinClicked;

	// levelRow as GetAllLevelsInfoFromXml gives it: id, name, then the description (first set)
	public void Init(PinClickedDelegate callback, List<string> levelRow, int starsOnLevel) {
		onPinClicked = callback;
		levelId = Convert.ToInt32(levelRow[0]);
		levelName = levelRow[1];
		levelDescription = levelRow[2];

		for(int i=0; i < stars.Length; i++)
			stars[i].Init(i < starsOnLevel);

		myCollider.enabled = false;
	}

	// The banner goes where the unlock animation slides it to, and clicks are taken.
	public void ShowPin() {
		banner.localPosition = Vector3.zero;
		myCollider.enabled = true;
	}

	public void OnClick() {
		onPinClicked(this);
	}
}
