using UnityEngine;
using System.Collections;


[ExecuteInEditMode]
public class MeshDeletetor : MonoBehaviour {
	public bool executeDeletation;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The flag works as a one-shot inspector button. Clearing it stops the deletion repeating
		// every edit-mode frame.
		if(executeDeletation){
			Deletation();
			executeDeletation = false;
		}
	}
	
	void Deletation(){
		Transform[] all = GetComponentsInChildren<Transform>();
		ArrayList quads = new ArrayList();
		foreach(Transform thisPart in all){
			// Any name containing Quad matches, and this includes the root object.
			if(thisPart.name.Contains("Quad")){
                quads.Add(thisPart);
			}
		}
		
		foreach(Transform q in quads){
			// A match inside one destroyed before is already gone.
			if(q == null) continue;
			DestroyImmediate(q.gameObject);
		}
		Debug.Log("Done");
	}
}
