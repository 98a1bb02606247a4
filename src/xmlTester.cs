using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads skill "1" in the scene so its rows can be inspected in the Inspector.
/// </summary>
public class xmlTester : MonoBehaviour {

	public TextAsset text;

	private XMLHandler xml;

	public List<string> info;
	public List<string> up1;
	public List<string> up2;
	public List<string> up3;
	public List<string> up4;
	public List<string> up5;	

	// Use this for initialization
	void Awake () {
		xml = new XMLHandler(text);
	}
	
	// Use this for initialization
	void Start () {

		//	Chequeo de comportamiento
		List<List<string>> attList = xml.GetTypeUpgradesFromXML("1", "skill");
		
		info = attList[0];
		// This expects the header plus at least four branch rows, otherwise the indexing throws.
		up1 = attList[1];
		up2 = attList[2];
		up3 = attList[3];
		up4 = attList[4];
		
		print(attList.Count);
	}
	
	//	SOLO DE TESTING
	// Update is called once per frame
	void Update () {
		
	}
}
