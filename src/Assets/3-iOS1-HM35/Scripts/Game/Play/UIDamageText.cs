/*
 * A floating combat label. SetWorldPos must run first: it caches the transform, places the label
 * over a world point and resets scale, timer and alpha. SetNumber, SetText or AppendText then fill
 * in the content. The owner calls UpdatePos each frame, which drifts the label upward and fades
 * it, and returns false once the duration is up so the caller can retire it.
 */
using STExtensions;
using UnityEngine;

// 캐릭터 위에 떠올랐다 사라지는 피해/회복 숫자, 메시지, 버프 글
public class UIDamageText : MonoBehaviour
{
	private const string BuffTextBlueColor = "45B4FFFF";
	private const string BuffTextRedColor = "E42857FF";

	[SerializeField]
	private STText m_Text = null;
	[SerializeField]
	private Color[] m_NumberColors = null;		// DamageFontColorType 순서
	[SerializeField]
	private float m_Duration = 1f;
	[SerializeField]
	private float m_MoveHeight = 0.3f;
	[SerializeField]
	private float m_CriticalScale = 1.5f;

	private Transform m_TransformRef;
	private Vector3 m_StartPos;
	private float m_ElapsedTime;

	public void SetWorldPos(Camera worldCamera, Camera uiCamera, Vector3 worldPos)
	{
		m_TransformRef = transform;
		m_TransformRef.SetPositionXY(worldCamera.WorldToWorldPoint(uiCamera, worldPos));
		m_TransformRef.localScale = Vector3.one;
		m_StartPos = m_TransformRef.position;
		m_ElapsedTime = 0f;
		m_Text.SetAlpha(1f);
	}

	public void SetNumber(DamageFontType fontType, DamageFontColorType colorType, long number)
	{
		bool isHeal = false;
		bool isCritical = false;
		// Heal-style types get a leading plus sign, and critical types get the enlarged scale.
		// CriticalHeal sets both, and any type not listed shows a plain number at normal size.
		switch (fontType)
		{
			case DamageFontType.Heal:
			case DamageFontType.BUFF_BATTLE_DAMAGE:
			case DamageFontType.BUFF_BATTLE_DAMAGE_SHIELD:
				isHeal = true;
				break;
			case DamageFontType.CriticalHeal:
				isHeal = true;
				isCritical = true;
				break;
			case DamageFontType.CriticalDamage:
			case DamageFontType.DEBUFF_BATTLE_DAMAGE_PENETRATION:
				isCritical = true;
				break;
		}

		m_Text.text = AL.Util.StringFormat(isHeal ? "+{0:N0}" : "{0:N0}", number);
		// A color index past the serialized array is skipped, so the text keeps its previous
		// color.
		if ((int)colorType < m_NumberColors.Length)
		{
			m_Text.color = m_NumberColors[(int)colorType];
		}
		if (isCritical)
		{
			// m_TransformRef is assigned only in SetWorldPos, so this needs SetWorldPos to have
			// run first; that call also put the scale back to one.
			m_TransformRef.localScale = Vector3.one * m_CriticalScale;
		}
	}

	public void SetText(UITextEnum textEnum)
	{
		m_Text.text = Datatable.Inst.GetUIText(textEnum);
	}

	public void SetText(BuffTextColorType colorType, string text)
	{
		m_Text.text = GetBuffText(colorType, text);
	}

	public void AppendText(BuffTextColorType colorType, string text)
	{
		m_Text.text = AL.Util.StringFormat("{0}\n{1}", m_Text.text, GetBuffText(colorType, text));
	}

	// 떠오르며 사라진다. 다 사라지면 false
	public bool UpdatePos()
	{
		m_ElapsedTime += Time.deltaTime;
		if (m_ElapsedTime >= m_Duration)
		{
			return false;
		}

		float rate = m_ElapsedTime / m_Duration;
		m_TransformRef.position = m_StartPos + Vector3.up * (m_MoveHeight * rate);
		// Alpha stays full for the first half of the duration, then falls linearly to zero; at
		// rate 0.75 it is (1 - 0.75) * 2 = 0.5.
		m_Text.SetAlpha(rate < 0.5f ? 1f : (1f - rate) * 2f);
		return true;
	}

	private static string GetBuffText(BuffTextColorType colorType, string text)
	{
		return AL.Util.StringFormat("<color=#{0}>{1}</color>", colorType == BuffTextColorType.BLUE ? BuffTextBlueColor : BuffTextRedColor, text);
	}
}
