/*
 * Handles one expandable section that holds child SectionMinor entries under a table. Init stores
 * the callback, turns the table on, sets up each minor section it finds, then hides the table
 * again. Afterwards each toggle click shows or hides the table, flips the toggle sprite to match
 * and reports event code 1 through the stored callback.
 */
using UnityEngine;

public class SectionMajor : MonoBehaviour 
{
	public UITable tableSectionMinor;
	public UISpriteToggle toggleExpand;
	
	private SectionMinor[] sectionsMinor;
	
	protected SectionMajorDelegate onSectionEvent;
    public delegate void SectionMajorDelegate(SectionMajor section, int eventCode);

	//-------------------------------------------------------
	public void Init(SectionMajorDelegate callback, SectionMinor.SectionMinorDelegate minorCallback) 
	{
		// Init must run before any toggle click, because OnToggleEvent calls this delegate without
		// a null check.
		onSectionEvent = callback;
		// GetComponentsInChildren without includeInactive skips inactive objects, so the table is
		// switched on first to let its minor sections be found and set up.
		tableSectionMinor.gameObject.SetActive(true);
		
		sectionsMinor = GetComponentsInChildren<SectionMinor>();
		for (int i=0; i<sectionsMinor.Length; i++)
		{
			sectionsMinor[i].Init(minorCallback);
		}
		tableSectionMinor.gameObject.SetActive(false);
		
		toggleExpand.Init(new UISpriteToggle.ToggleEvent(OnToggleEvent), false);
	}
	
	//-------------------------------------------------------
	void Update() 
	{
	}
	
	//-------------------------------------------------------
	public void OnToggleEvent(UISpriteToggle toggle, bool isChecked)
	{
		// isChecked is the state before the click: an unchecked toggle opens the table and becomes
		// checked, a checked one closes it.
		if (!isChecked)
		{
			tableSectionMinor.gameObject.SetActive(true);
			toggleExpand.ToggleTo(true);
		}
		else
		{
			tableSectionMinor.gameObject.SetActive(false);
			toggleExpand.ToggleTo(false);
		}
		
		// Event code 1 is sent after every expand and collapse, so the receiver can react to the
		// change in layout.
		onSectionEvent(this, 1);
	}
}
