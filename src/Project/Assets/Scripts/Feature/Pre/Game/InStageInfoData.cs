// 진행 중인 전투의 정보 (기기에 저장, 다시 켰을 때 이어서): Type 은 InStageInfoType
public class InStageInfoData
{
	/// <summary>
	/// Holds an InStageInfoType value as a plain int, with no range check here.
	/// </summary>
	public int Type;
	public int SearchID;
	public int epNum;
	public long UID;
}
