/*
 * Shows a loading panel and starts an asynchronous scene load by index or name, while FixedUpdate
 * copies the load progress into a fill bar.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {
	
	public UITexture loadingFill;
	public GameObject mainGO;
	
	private AsyncOperation asyncLevel;
	
	void FixedUpdate () {
		if (asyncLevel != null) {
			// Progress sits near 0.9 until activation, so from 0.89 upward the bar is drawn full.
			if (asyncLevel.progress >= 0.89f) {
				loadingFill.fillAmount = 1;
			} else {
				loadingFill.fillAmount = asyncLevel.progress;
			}
		}
	}

	

	public void LoadLevelScene (int index) {
		mainGO.SetActive(true);
		asyncLevel = Application.LoadLevelAsync(index);
		asyncLevel.allowSceneActivation = true;
	}
	
	public void LoadLevelScene (string name) {
		mainGO.SetActive(true);
		asyncLevel = Application.LoadLevelAsync(name);
		asyncLevel.allowSceneActivation = true;
	}
	
	private IEnumerator LoadingLevel () {
		yield return asyncLevel;
	}
}
