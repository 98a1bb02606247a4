/*
 * Sets a bar sprite's fill once in Awake from a trap level of 1 to 5 chosen in the inspector.
 */
using UnityEngine;

public class TrapUpgradeController : MonoBehaviour {
	public UISprite barContent;
	[Range(1, 5)] public int trapLvl;

    //-------------------------------------------------------
	void Awake()
    {
		SetBarContent();
	}
	
	//-------------------------------------------------------
	
	void Start()
    {
	}
	
	//-------------------------------------------------------
	void Update()
    {
	}
	
	//-------------------------------------------------------
	void SetBarContent()
	{
		// Each level gets a fixed fill, from 0.07 at level 1 to 1.0 at level 5. Range only limits
		// the inspector, so a value outside 1 to 5 set elsewhere leaves the fill unchanged.
		switch (trapLvl)
        {
			case 1: barContent.fillAmount = 0.07f; break;
			case 2: barContent.fillAmount = 0.30f; break;
			case 3: barContent.fillAmount = 0.53f; break;
			case 4: barContent.fillAmount = 0.765f; break;
			case 5: barContent.fillAmount = 1.00f; break;
		}
	}
}
