using UnityEngine;

public class DropContainer : MonoBehaviour
{
	public int slotId;
	public TrapItem trapItem;
	public TrapShopController trapShop;
	public UISprite spr_TrapIcon;

	public DropContainer()
	{
	}

	/// <summary>
	/// Returns null without changes when the trap is already in any slot; otherwise returns the
	/// trap it replaced, possibly null.
	/// </summary>
	public TrapItem InsertTrap(TrapItem trap) {
		//already chose?
		for(int i = 0; i < trapShop.trapsChosen.Length; i++)
			if(trap.id == trapShop.trapsChosen[i]) return null; 
		
		// swap
		TrapItem lastTrap = trapItem;
		trapItem = trap;

		// icon
		spr_TrapIcon.spriteName = "Icon_Trap" + trapItem.id.ToString() + "_Up";
		spr_TrapIcon.gameObject.SetActive(true);
		spr_TrapIcon.transform.localPosition = Vector3.zero;
		
		//save into array
		trapShop.trapsChosen[slotId] = trapItem.id;
		
		// save into player pref
		PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot(slotId.ToString()), trapItem.id);
		
		//return the old trap
		return lastTrap;
	}
	
	public void RemoveTrap() {
		// icon
		spr_TrapIcon.gameObject.SetActive(false);

		// trap
		trapItem = null;
		
		// save into player pref
		PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot(slotId.ToString()), 0);
	}
	
	/// <summary>
	/// The slot's entry is cleared while dragging so the duplicate check in InsertTrap lets the
	/// trap go back into any slot, including this one.
	/// </summary>
	public void OnSprPress() {
		// show info
		trapShop.OnTrapItemEvent(trapItem, 1);

		// deactivate collider
		spr_TrapIcon.GetComponent<Collider>().enabled = false;

		// remove data
		trapShop.trapsChosen[slotId] = 0;
	}
	
	public void OnSprRelease() {
		// slot drop
		DropContainer dc = UICamera.lastHit.collider != null ? UICamera.lastHit.collider.GetComponent<DropContainer>() : null;
		if(dc != null) {
			// same slot
			if(dc == this) {
				spr_TrapIcon.transform.localPosition = Vector3.zero;
				trapShop.trapsChosen[slotId] = trapItem.id;
			}
			// different slot
			else {
				PlaceOnNewSlot(dc);
			}
		}
		// icon drop
		else {
			// The hit may be another slot's icon, whose parent is that slot.
			if(UICamera.lastHit.collider != null) dc = UICamera.lastHit.collider.transform.parent.GetComponent<DropContainer>();
			// in a slot
			if(dc != null) {
				PlaceOnNewSlot(dc);
			}
			// on another place
			else {
				RemoveTrap();
				// Needed because RemoveTrap only clears the saved preference, not the chosen
				// array.
				trapShop.trapsChosen[slotId] = 0;
			}
		}
		
		// enabled icon collider
		spr_TrapIcon.GetComponent<Collider>().enabled = true;
	}
	
	/// <summary>
	/// The target slot takes this trap; its previous trap, if any, moves here, otherwise this slot
	/// is emptied.
	/// </summary>
	public void PlaceOnNewSlot(DropContainer container) {
		TrapItem oldTrap = container.InsertTrap(trapItem);
		
		// parent to a new empty container
		Transform trans = spr_TrapIcon.transform;
		// The icon being dragged is returned to this slot before the swap is shown.
		trans.parent = transform;
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;
		
		if(oldTrap != null) InsertTrap(oldTrap);
		else RemoveTrap();
	}
}
