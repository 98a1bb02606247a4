/*
 * Handles one selectable row inside a major section. Init stores the callback and finds the
 * background sprite, OnClick reports event code 1 to that callback, and Select colours the
 * background to show whether the row is chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionMinor : MonoBehaviour 
{
	protected SectionMinorDelegate onSectionEvent;
    public delegate void SectionMinorDelegate(SectionMinor section, int eventCode);
	
	private UISprite spr_Bg;
	
	public List<int> itemsId = new List<int>();

	//-------------------------------------------------------
	public void Init(SectionMinorDelegate callback) 
	{
		onSectionEvent = callback;
		// Takes the first UISprite in this object or its children as the background; Select needs
		// Init to have run first, or spr_Bg is still null.
		spr_Bg = GetComponentInChildren<UISprite>();
	}
	
	//-------------------------------------------------------
	void Update() 
	{
	}
	
	//-------------------------------------------------------
	public void OnClick()
	{
		onSectionEvent(this, 1);
	}
	
	//-------------------------------------------------------
	public void Select(bool doSelect)
	{
		// Selected rows turn black and deselected rows turn white; nothing else keeps the
		// selection state.
		if (doSelect)
		{
			spr_Bg.color = Color.black;
		}
		else
		{
			spr_Bg.color = Color.white;
		}
	}
}
