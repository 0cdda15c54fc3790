// 스킬 검증용 결과 (type 비트: 1 치명타, 8 방어 무시)
public class GiantSkillSplitMini
{
	public int type;
	public long value;
	public double power;
}
