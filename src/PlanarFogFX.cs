using UnityEngine;

/// <summary>
/// Turns on this object's mesh renderer and makes a camera, found by the "SSCamera" tag if none is
/// set, render a depth texture every frame.
/// </summary>
public class PlanarFogFX : MonoBehaviour
{
	public Camera camera;


	private void Start() {
		if (!camera) {
			camera = GameObject.FindGameObjectWithTag("SSCamera").GetComponent<Camera>();
		}

		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		mr.enabled = true;
	}
	
	private void Update() {
		camera.depthTextureMode |= DepthTextureMode.Depth;
	}
}
