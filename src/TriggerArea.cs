/*
 * Reports colliders with one chosen tag entering (true) or leaving (false) this trigger. It uses
 * the callback and tag from Init, which must be called before trigger events arrive. ChangeRadius
 * resizes the sphere trigger.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour {
	public delegate void TriggerEventDelegate( Collider other, bool eventCode );
	protected TriggerEventDelegate onTriggerEvent;
	
	private string tagToCheck;
	
	public void Init( TriggerEventDelegate callback, string colliderTag){
		onTriggerEvent = callback;
		tagToCheck = colliderTag;
	}
	
	void OnTriggerEnter(Collider other) {

        if (other.gameObject.tag.Equals(tagToCheck))
        {
            onTriggerEvent(other, true);
        }
	}
	
	
	
	void OnTriggerExit(Collider other) {
		
		if(other.gameObject.tag.Equals(tagToCheck)){
			onTriggerEvent(other, false);
		}
	}
	
	public void ChangeRadius(float _radius){
		// This object's collider must be a SphereCollider; any other leaves sc null and throws.
		SphereCollider sc = GetComponent<Collider>() as SphereCollider;
		sc.radius = _radius;
	}
}
