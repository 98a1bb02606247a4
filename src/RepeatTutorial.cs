/*
 * Yes/no window that hides itself and then reports the choice through its callback, with code 1
 * for yes and 2 for no.
 */
using UnityEngine;

public class RepeatTutorial : MonoBehaviour {
    public delegate void OnWindowEvent(int eventCode);
    public OnWindowEvent onWindowEvent;

    public void Init(OnWindowEvent callback)
    {
        gameObject.SetActive(true);

        // Only the first callback given to Init is kept.
        if (onWindowEvent == null)
            onWindowEvent = callback;
    }

    public void OnClickYes()
    {
        gameObject.SetActive(false);
        onWindowEvent(1);
    }

    public void OnClickNo()
    {
        gameObject.SetActive(false);
        onWindowEvent(2);
    }
}
