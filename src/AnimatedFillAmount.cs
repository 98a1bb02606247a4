/*
 * Drives an upgrade progress bar. SetFill maps an upgrade level to a fill fraction and either
 * applies it at once or stores it as a target for FixedUpdate. FixedUpdate moves the bar toward
 * that target, then calls UpgradeFx to spawn the effect at the matching node.
 */
using UnityEngine;

public class AnimatedFillAmount : MonoBehaviour
{
    public UISprite fillBar;
    public UISprite nodeBar;
    public float speed = .5f;
    public GameObject fx;
    private bool canAnimate = false;
    private float amount = 0;
    public TrapShopController trapShop;
    private int currentLevel = 0;



    void FixedUpdate()
    {
        if (canAnimate)
        {
            float step = Time.fixedDeltaTime * speed;
            fillBar.fillAmount = Mathf.MoveTowards(fillBar.fillAmount, amount, step);
            // The node bar steps from the fill bar's value toward a point .05 past the target, so
            // it stays slightly ahead.
            nodeBar.fillAmount = Mathf.MoveTowards(fillBar.fillAmount, amount + .05f, step);            

            // Exact equality is reached because MoveTowards returns the target itself once it is
            // within one step.
            if (fillBar.fillAmount == amount)
            {
                canAnimate = false;
                UpgradeFx();
            }
        }
    }

    public void SetFill(int upgradeId, bool doAnimate = false)
    {
        currentLevel = upgradeId;
        float fill = 0f;
        // Only levels 1 to 5 map to a fraction; any other id, including 0, leaves the bar empty.
        switch (upgradeId)
        {
            default: break;
            case 1: fill = .065f;break;
            case 2: fill = .295f; break;
            case 3: fill = .530f; break;
            case 4: fill = .765f; break;
            case 5: fill = 1f; break;
        }

        if (doAnimate)
        {
            amount = fill;
            canAnimate = true;
        }
        else
        {
            fillBar.fillAmount = fill;            

            // An empty bar keeps the node bar at 0 instead of offsetting it by .05.
            if (fill > 0)
            {
                nodeBar.fillAmount = fill + .05f;
            }
            else
            {
                nodeBar.fillAmount = fill;
            }
        }
    }

    public void UpgradeFx()
    {
        if(trapShop == null)
            trapShop = NGUITools.FindInParents<TrapShopController>(gameObject);
        // Level n uses node n-1; for example, level 3 uses upgradeNodes[2].
        Vector3 pos = trapShop.upgradeNodes[currentLevel - 1].transform.position;
        Instantiate(fx, pos, Quaternion.identity);
    }
}
