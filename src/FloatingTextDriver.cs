/*
 * Click coroutine that spawns a FloatingText at the target and waits one frame. It then switches
 * the text to following and tweens it 100 units up over 3 seconds, calling DestroyMe on the text
 * when the tween ends.
 */
using UnityEngine;
using System.Collections;

public class FloatingTextDriver : MonoBehaviour {
	public GameObject target;
	public Transform parent;
	public FloatingText prefab;

	public IEnumerator OnClick () {
		FloatingText ft = (FloatingText)Instantiate( prefab );
		Vector3 size = ft.transform.localScale;
		ft.SpawnAt( target, size, parent );
		ft.Init( "Evil II", Color.cyan, target );
		
		yield return null;
		
		Debug.Log("Done");
		ft.Following();
		
		TweenPosition tp = ft.TweenPosition;
		tp.duration = 3;
		tp.from = ft.transform.localPosition;
		tp.to = tp.from + Vector3.up * 100;
		tp.callWhenFinished = "DestroyMe";
		tp.eventReceiver = ft.gameObject;
	}
}
