// 제작 재료 한 칸
public class CraftMaterialItemData
{
	/// <summary>
	/// Plain fields with no checks; any count or gold value is stored exactly as given.
	/// </summary>
	public int ItemID;
	public int ItemCount;
	public int CraftGold;
	public bool IsEnable;
	public bool IsEnableSubMaterial;
}
