/*
 * Plain data for a node: a position offset, a rotation, and corner flags with their own rotation,
 * read by other components.
 */
using UnityEngine;

public class NodeOffset : MonoBehaviour {
	public Vector3 offset;
	public Vector3 rotation;
	public bool corner;
	public bool activatedCorner;
	public Vector3 cornerRotation;
	// Use this for initialization
	void Start () {
		
	}
}
