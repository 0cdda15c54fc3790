using System.Collections.Generic;

// 코어 강화 결과 팝업에 넘기는 값: 재료별 실패 여부와 비용
public class CoreEnchantResultPopupData
{
	public GiantCoreData beforeBaseData;
	public GiantCoreData afterBaseData;
	public List<GiantCoreData> materialCoreDatas;
	public bool[] isFailEnchants;
	public List<int> idCostItems;
	public List<int> costValues;
	public int idCostItem;
	public int totalCostValue;
}
