using UnityEngine;

/// <summary>
/// Each TriggerFx call spawns a copy of fx at this object's position with no rotation.
/// </summary>
public class SimpleFxTrigger : MonoBehaviour {
	public GameObject fx;

	public void TriggerFx() {
		Instantiate( fx, transform.position, Quaternion.identity );
	}
}
