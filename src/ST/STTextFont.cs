using UnityEngine;

/// <summary>
/// STText 들이 함께 쓰는 폰트와 크기/줄 간격 배율 (STGraphicManager 가 폰트 번들에서 읽어 채운다)
/// </summary>
public class STTextFont : ScriptableObject
{
	private Font m_Font = null;
	private float m_FontSizeFactor = 1f;
	private float m_LineSpaceFactor = 1f;

	public Font font { get { return m_Font; } }
	public float fontSizeFactor { get { return m_FontSizeFactor; } }
	public float lineSpaceFactor { get { return m_LineSpaceFactor; } }

	public void Clear()
	{
		m_Font = null;
		m_FontSizeFactor = 1f;
		m_LineSpaceFactor = 1f;
	}

	public void SetFont(Font font)
	{
		m_Font = font;
	}

	public void SetFactor(float fontSizeFactor, float lineSpaceFactor)
	{
		m_FontSizeFactor = fontSizeFactor;
		m_LineSpaceFactor = lineSpaceFactor;
	}
}
