/*
 * Drags an NGUI object under the pointer while allowDrag is set. OnPress stores the hit point and
 * a plane facing the camera through it. OnDrag projects the touch onto that plane and moves the
 * target by the change since the last point, scaled per local axis.
 */
using UnityEngine;

public class DraggableItem : MonoBehaviour {
	public Transform target;
	public Vector3 scale = Vector3.one;
	public bool allowDrag;
	
	Plane mPlane;
	Vector3 mLastPos;
	bool mPressed = false;
		
	public DraggableItem()
	{
	}
	
	void Awake() {
		target = transform;
	}	

	void OnPress (bool pressed) {
		if(allowDrag) {
			mPressed = pressed;
			
			if (pressed) {
				mLastPos = UICamera.lastHit.point;
		
				Transform trans = UICamera.currentCamera.transform;
				// The plane's normal points back toward the camera, so drag points stay at the
				// depth where the press started.
				mPlane = new Plane(trans.rotation * Vector3.back, mLastPos);
			}
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if(allowDrag) {
			// Tells UICamera to decide whether the press still counts as a click from how far the
			// touch moved.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
	
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
	
			if (mPlane.Raycast(ray, out dist)) {
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 offset = currentPos - mLastPos;
				mLastPos = currentPos;
				
				if (offset.x != 0f || offset.y != 0f) {
					// The offset is scaled in the target's local space, so a scale of (1,0,1)
					// removes movement along the target's local y axis.
					offset = target.InverseTransformDirection(offset);
					offset.Scale(scale);
					offset = target.TransformDirection(offset);
				}
				
				// Adjust the position
				target.position += offset;
			}
		}
	}

}
