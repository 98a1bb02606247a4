/*
 * Two-sprite toggle. ToggleTo shows sprite1 for checked or 1, and sprite2 for unchecked or 2.
 * OnClick reports to the Init callback whether sprite1 is active. Clicking does not swap the
 * sprites; the listener must call ToggleTo.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UISpriteToggle : MonoBehaviour {
	public delegate void ToggleEvent( UISpriteToggle toggle, bool isChecked );
	
	protected ToggleEvent onToggleEvent;
	public UISprite sprite1;
	public UISprite sprite2;
	
	public void Init( ToggleEvent callback, bool initialState = true ){
		onToggleEvent = callback;
		ToggleTo( initialState );
	}
	
	public void ToggleTo( bool isChecked ){
		if(isChecked){
			sprite1.gameObject.SetActive( true );
			sprite2.gameObject.SetActive( false );
		}
		else{
			sprite1.gameObject.SetActive( false );
			sprite2.gameObject.SetActive( true );
		}
	}
	
	public void ToggleTo( int spriteNum ){
		// Numbers other than 1 and 2 change nothing.
		switch(spriteNum){
		case 1:
			sprite1.gameObject.SetActive( true );
			sprite2.gameObject.SetActive( false );
			break;
			
		case 2:
			sprite1.gameObject.SetActive( false );
			sprite2.gameObject.SetActive( true );
			break;
			
		}
	}
	
	public void OnClick(){
		if( onToggleEvent != null){
			// Reports the shown state before any change is made.
			onToggleEvent( this, sprite1.gameObject.active);
		}
	}
}
