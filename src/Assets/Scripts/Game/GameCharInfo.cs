// 전투 중 캐릭터 슬롯 하나의 정보: 캐릭터, UI 슬롯, 터치 스킬 충전/재사용 상태
public class GameCharInfo
{
	public CharacterBase character;
	public int uiSlotIndex;

	public Datatable.ActiveSkill touchSkillData;
	public Datatable.ActiveSkill fatalSkillData;
	public int fatalSkillLv;

	public TouchSkillTimeType touchSkillTimeType;
	public bool isCanControl;
	public bool isEnableTouch;
	/// <summary>
	/// Charges gained and uses spent are counted separately.
	/// </summary>
	public int chargedTouchSkillCount;
	public int usedTouchSkillCount;
	public float chargeTime;
	public float reuseTime;
}
