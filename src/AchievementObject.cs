using UnityEngine;

/// <summary>
/// An achievement's block in the journal; JournalShopController fills its labels and hides the
/// lock of an unlocked one.
/// </summary>
public class AchievementObject : MonoBehaviour {

	public UILabel lbl_Title;
	public UILabel lbl_Desc;
	public UILabel lbl_Reward;
	public GameObject lockedIcon;
}
