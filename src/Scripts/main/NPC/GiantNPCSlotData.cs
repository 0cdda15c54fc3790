// NPC 의 영웅 배치 슬롯: 영웅이 없으면 배치할 수 있다
public class GiantNPCSlotData : GiantNetElement
{
	public int idHero;

	public bool isEnableAssign
	{
		get { return idHero == 0; }
	}
}
