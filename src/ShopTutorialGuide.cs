/*
 * Steps through tooltip objects one at a time over a dimmed background, tracking the current tip
 * with tipIndex. StartTips shows the current tip. OnClickNext hides it and shows the next one, or
 * after the last tip wraps to 0 and hides the background. StopTips hides the current tip and
 * resets to 0.
 */
using UnityEngine;

public class ShopTutorialGuide : MonoBehaviour {

    public GameObject[] tooltips;
    public GameObject bgAlpha;

    int tipIndex;

    public void StartTips()
    {
        bgAlpha.SetActive(true);
        tooltips[tipIndex].SetActive(true);
        tooltips[tipIndex].GetComponentInChildren<UISprite>().alpha = 1;
    }

    public void StopTips()
    {   
        UISprite sprite = tooltips[tipIndex].GetComponentInChildren<UISprite>();
        if (sprite)
        {
            sprite.alpha = 0;
        }
        tooltips[tipIndex].SetActive(false);
        tipIndex = 0;
        bgAlpha.SetActive(false);
    }


    public void OnClickNext()
    {
        HideTooltip(tipIndex);

        // Example: with 3 tooltips, a click at index 2 wraps to 0 without showing any tip.
        if (tipIndex < tooltips.Length - 1)
        {
            tipIndex++;

            tooltips[tipIndex].SetActive(true);
            tooltips[tipIndex].GetComponentInChildren<UISprite>().alpha = 1;

        }
        else
        {
            tipIndex = 0;
            bgAlpha.SetActive(false);
        }
    }


    public void HideTooltip(int tipInd, int delay = 0)
    {
        tooltips[tipInd].SetActive(false);
    }
}
