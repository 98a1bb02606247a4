/*
 * Fades the alpha of the renderer material's _TintColor. FadeIn or FadeOut stores the start alpha,
 * the target and the rate. Each Update then steps alpha by rate per second, keeping the RGB, until
 * it passes the target, and then destroys only this component.
 */
using UnityEngine;

public class AlphaEffect : MonoBehaviour
{
	private float alphaLevel = 0.5f;
	private float rate;
	private bool canFadeIn;
	private bool canFadeOut;
	private float dstAlpha;

	public void FadeIn(float fromAlpha, float toAlpha, float fadeRate = 1.8f)
	{
		alphaLevel = fromAlpha;
		dstAlpha = toAlpha;
		rate = fadeRate;

		canFadeIn = true;
		canFadeOut = false;
	}

	public void FadeOut(float fromAlpha, float toAlpha, float fadeRate = 1.8f)
	{
		alphaLevel = fromAlpha;
		dstAlpha = toAlpha;
		rate = fadeRate;
		
		canFadeIn = false;
		canFadeOut = true;
	}

	void Update()
	{
		if(canFadeIn == true){
			alphaLevel += rate * Time.deltaTime;
			Color alphaC = GetComponent<Renderer>().material.GetColor("_TintColor");
			Color newColor = new Color(alphaC.r, alphaC.g, alphaC.b, alphaLevel);
			GetComponent<Renderer>().material.SetColor("_TintColor", newColor);

			// The test is for passing the target rather than reaching it, so the last alpha
			// written can overshoot by up to one frame's step; from 0 to 1 at rate 1.8 the fade
			// takes about 0.56 s.
			if(alphaLevel > dstAlpha) {
				canFadeIn = false;
				Destroy(this);
			}
			
		}

		if(canFadeOut == true){
			alphaLevel -= rate * Time.deltaTime;
			Color alphaC = GetComponent<Renderer>().material.GetColor("_TintColor");
			Color newColor = new Color(alphaC.r, alphaC.g, alphaC.b, alphaLevel);
			GetComponent<Renderer>().material.SetColor("_TintColor", newColor);
			
			if(alphaLevel < dstAlpha) {
				canFadeOut = false;
				Destroy(this);
			}
			
		}
	}
}
