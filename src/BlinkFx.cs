/*
 * Tints the _BlinkColor of objToBlink's material. StartBlink either flashes hitColor once and
 * restores startColor after the duration through Invoke, or sets constBlink so that Update cycles
 * between both colours until StopBlink runs.
 */
using UnityEngine;

public class BlinkFx : MonoBehaviour
{
	
	public GameObject objToBlink;
	public bool constBlink;
	public Color startColor = Color.black;
	public Color hitColor = Color.red;
	
	private float blinkDuration = 0.5f;
	
	void Update ()
	{
		if(constBlink == true){
			// Lerp goes from 0 to 1 and back every 2*blinkDuration seconds, e.g. every 1 s when blinkDuration is 0.5.
			float lerp = Mathf.PingPong(Time.time, blinkDuration) / blinkDuration;
			Color targetColor = Color.Lerp(startColor, hitColor, lerp);
			objToBlink.GetComponent<Renderer>().material.SetColor("_BlinkColor", targetColor);
		}
	}

	public void StartBlink(bool blinkOnce, float duration = 0.1f)
	{
		// The duration also sets the half-period of the continuous cycle, so the default 0.1 gives
		// one full cycle every 0.2 s.
		blinkDuration = duration;

		if(blinkOnce == true){
			objToBlink.GetComponent<Renderer>().material.SetColor("_BlinkColor", hitColor);
			Invoke("StopBlink", blinkDuration);
		}else{
			constBlink = true;
		}
	}
	
	public void StopBlink()
	{
		objToBlink.GetComponent<Renderer>().material.SetColor("_BlinkColor", startColor);
		constBlink = false;
	}


}
