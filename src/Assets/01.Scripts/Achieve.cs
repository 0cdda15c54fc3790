// 업적 진행 (AccountDataStore.achieve)
public class Achieve : GiantNetElement
{
	public int value;
	public bool isComplete;

	// 보상을 받을 수 있는가
	public bool isClear(Datatable.Achieve achieve)
	{
		return value >= achieve.ClearVal;
	}
}
