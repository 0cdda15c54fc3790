// 핫타임 버프 하나: Datatable.BuffEvent 의 키와 수치
public class HotTimeBuffData
{
	public int buff_key;
	public float buff_value;
}
