using UnityEngine;

/// <summary>
/// 언어별 폰트 번들에 함께 들어 있는 폰트 배율 설정
/// </summary>
public class STFontSetting : ScriptableObject
{
	public float fontSizeFactor = 1f;
	public float lineSpaceFactor = 1f;
}
