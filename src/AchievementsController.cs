using UnityEngine;

/// <summary>
/// Adds nothing beyond the base shop Init.
/// </summary>
public class AchievementsController : ShopController {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public override void Init (ShopEventDelegate callback) {
		base.Init(callback); 
	}
}
