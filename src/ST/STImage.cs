using UnityEngine.UI;

/// <summary>
/// 게임 이미지 : 색 타입 (흑백, 알파는 GraphicExtensions)
/// </summary>
public class STImage : Image
{
	public ColorType colorType
	{
		set { color = GlobalDataStore.Inst.GetGameColor(value); }
	}
}
