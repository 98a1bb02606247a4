using UnityEngine;

public class UpgradeNode : MonoBehaviour {
	public enum Type
	{
		Trap,
		Skill
	}
	public int id;
	public Type type;
	public UISprite spr_LockIcon;

	// 업그레이드 탭에서 스킬이나 함정을 선택했을 때 불려질 콜백
	public delegate void NodeEventDelegate(UpgradeNode node, int eventCode);
	protected NodeEventDelegate onNodeEvent;

	public void Init( NodeEventDelegate callback )
	{
		onNodeEvent = callback;
	}

	// Update is called once per frame
	void Update () 
	{ }

	public void OnClick()
	{
		Debug.Log(name + " | " + id);
		// Throws if Init was never called; clicks always send event code 1.
		onNodeEvent(this, 1);
	}

}
