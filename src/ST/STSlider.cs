using UnityEngine.UI;

/// <summary>
/// 게임 슬라이더
/// </summary>
public class STSlider : Slider
{
	public void SetEnable(bool isEnable)
	{
		interactable = isEnable;
	}
}
