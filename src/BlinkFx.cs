using UnityEngine;

public class BlinkFx : MonoBehaviour
{
	
	public GameObject objToBlink;
	public bool constBlink;
	public Color startColor = Color.black;
	public Color hitColor = Color.red;
	
	/// <summary>
	/// Half the PingPong period; StartBlink overwrites it with its duration argument.
	/// </summary>
	private float d = 0.5f;
	
	void Update ()
	{
		if(constBlink == true){
			// Lerp goes from 0 to 1 and back every 2*d seconds, e.g. every 1 s when d is 0.5.
			float lerp = Mathf.PingPong(Time.time, d) / d;
			Color targetColor = Color.Lerp(startColor, hitColor, lerp);
			objToBlink.GetComponent<Renderer>().material.SetColor("_BlinkColor", targetColor);
		}
	}

	public void StartBlink(bool blinkOnce, float duration = 0.1f)
	{
		d = duration;

		if(blinkOnce == true){
			objToBlink.GetComponent<Renderer>().material.SetColor("_BlinkColor", hitColor);
			Invoke("StopBlink", d);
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
