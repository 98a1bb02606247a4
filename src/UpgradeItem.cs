using UnityEngine;

public class UpgradeItem : MonoBehaviour {
	public enum Type
	{
		Trap,
		Skill
	}

	private int playerCurLevel;			// 옵션 아이템이 올라가는 단계를 결정할 임시 플레이어 레벨
	private Color storedBtnColor;
	private Color storedBgColor;

	public string skillNum = string.Empty;
	public string upgradeNum = string.Empty;
	public int id;
	public Type type;
	public int requiredPoints;
	public int upCost = 1;
	public int upLevel;
	public bool upUnique;
	public string upDescription;
	public string keyIdentifier = string.Empty;	// 슬롯 데이터 저장 키

	// 스킬창에서 업그레이드 아이템을 눌렀을 때, 프로필 데이터의 스킬차가 줄고 UI갱신 콜백으로 호출해줌
	public delegate bool BuyUpgradeItemDelegate(UpgradeItem item);
	protected BuyUpgradeItemDelegate OnBuyItem;

	public virtual void SendInfo(UpgradeItem item) {}
	public virtual void OnAwake() {}


	public void Awake()
	{
		OnAwake();

		// skillNum is the first decimal digit of id, so id 23 gives skill "2"; a negative id
		// yields "-", and an id of zero still has one digit.
		skillNum = id.ToString().Substring(0, 1);
		if(type.Equals(Type.Trap))
		{
			keyIdentifier = "Level_Trap" + skillNum;
		}
		else
		{
			// Skill ids need at least two digits, else Substring throws; id 23 gives key
			// "Level_Sk2Up3".
			upgradeNum = id.ToString().Substring(1, 1);
			keyIdentifier = "Level_Sk" + skillNum + "Up" + upgradeNum;
		}
		SendInfo(this);
	}

	// 초기화 할 때, 매개변수는 Player의 스킬포인트 메서드에 Ref속으로 카운트 될 변수
	public void Init( BuyUpgradeItemDelegate callback )
	{
		// Only the first callback is kept; later Init calls just refresh.
		if( OnBuyItem == null )
		{	OnBuyItem = callback;	}

		RefreshUpgradeLevel();
	}


	public virtual void RefreshUpgradeLevel(string keyId = "")
	{
		if(keyId != string.Empty)
		{
			// A non-empty keyId always rebuilds a trap-style key, even on a Skill item.
			keyIdentifier = "Level_Trap" + keyId;
		}
		SendInfo(this);
	}

	// 아이템 선택시, 구매버튼 클릭할 때마다 LV 업
	public void OnClickBuyUpgrade()
	{
		Debug.Log("Buy");
		// The entry refreshes only when the handler reports a successful purchase.
		if( OnBuyItem != null && OnBuyItem(this) )
		{
			RefreshUpgradeLevel();
		}
	} // OnClickBuyUpgrade()
}
