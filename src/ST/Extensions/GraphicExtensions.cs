using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 그래픽(이미지, 텍스트)의 흑백 처리와 알파 값
/// </summary>
public static class GraphicExtensions
{
	// 흑백 처리된 그래픽이 버튼 비활성 표시로 쓰일 때의 알파 값
	private const float GRAYSCALE_ALPHA = 0.5f;

	public static void SetGrayScale(this Graphic graphic, bool isGrayScale)
	{
		graphic.material = isGrayScale ? GlobalDataStore.Inst.GetUIMaskGrayScaleMaterial() : null;
	}

	public static void SetGrayScaleAlpha(this Graphic graphic, bool isGrayScale)
	{
		graphic.SetAlpha(isGrayScale ? GRAYSCALE_ALPHA : 1f);
	}

	public static void SetAlpha(this Graphic graphic, float alpha)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}
}
