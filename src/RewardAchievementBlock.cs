using UnityEngine;

/// <summary>
/// An achievement unlocked in the level, shown on the victory and defeat screens with its gems.
/// </summary>
public class RewardAchievementBlock : MonoBehaviour {

	public UILabel lbl_Title;
	public UILabel lbl_Gems;

	public void Init (int gems, string title) {
		lbl_Gems.text = gems.ToString();
		lbl_Title.text = title;
	}
}
