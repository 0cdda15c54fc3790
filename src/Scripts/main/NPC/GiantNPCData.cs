// NPC 호감도와 배치 슬롯 (AccountDataStore.npc)
public class GiantNPCData : GiantNetElement
{
	public int like;
	public GiantDictionary<int, GiantNPCSlotData> slot = new GiantDictionary<int, GiantNPCSlotData>();
}
