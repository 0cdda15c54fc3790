// PlayerDataStore 의 값이 바뀔 때 알림을 받는 쪽
public interface IPlayerDataField
{
	void UpdateData(PlayerDataFieldType type, string data);
}
