using UnityEngine;

public class RadioController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// These upgrade handlers only log.
	/// </summary>
	public void OnClickUpgradeLevel1(){
		Debug.Log("level1");
	}

	public void OnClickUpgradeLevel2(){
		Debug.Log("level2");
	}

	public void OnClickUpgradeLevel3(){
		Debug.Log("level3");
	}

	public void OnClickUpgradeLevel4(){
		Debug.Log("level4");
	}

	public void OnClickUpgradeLevel5(){
		Debug.Log("level5");
	}

}
