/*
 * Holds inspector-set gem and experience reward amounts; its methods do nothing.
 */
using UnityEngine;

public class RewardHandler : MonoBehaviour {
	public int gemsPerStar;
	public int gemsPerCombo;
	public int gemsPerDeed;
	public int gemsPerAchievement;
	public int xpPerStar;

	void Start () {
	}
	
	void Update () {
	}
}
