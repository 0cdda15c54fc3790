/*
 * Extends the UI Text with scalable fonts and counting-number animation. StyleInit applies the
 * shared STTextFont's font and scales the size and line spacing recorded on its first call. Text
 * registers with STGraphicManager in Awake and unregisters in OnDestroy. The ChangeNumber methods
 * run a DOTween from 0 to 1 and format the interpolated value into text through SetNumber. Each
 * new animation first kills the running one.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 게임 텍스트 : 폰트 스타일(STGraphicManager 가 폰트 번들을 읽으면 갱신), 색 타입, 숫자 변화 애니메이션
/// </summary>
public class STText : Text
{
	private const string DEFAULT_NUMBER_FORMAT = "{0:N0}";

	[SerializeField]
	private STTextFont m_TextFont = null;

	private bool m_IsStyleInit = false;
	private int m_OriginFontSize = 0;
	private float m_OriginLineSpacing = 0f;

	// 숫자 변화 애니메이션
	private double m_NumberValue = 0;
	private string m_NumberFormat = DEFAULT_NUMBER_FORMAT;
	private bool m_IsUseFloat = false;
	private Tween m_NumberTween = null;
	private Action m_ChangeNumberAnimationUpdateCB = null;
	private Action<float> m_ChangeNumberAnimationUpdateRateCB = null;

	public ColorType colorType
	{
		set { color = GlobalDataStore.Inst.GetGameColor(value); }
	}

	protected override void Awake()
	{
		base.Awake();
		if (STGraphicManager.inst != null) { STGraphicManager.inst.AddText(this); }
		StyleInit();
	}

	protected override void OnDestroy()
	{
		StopAnimation();
		if (STGraphicManager.inst != null) { STGraphicManager.inst.RemoveText(this); }
		base.OnDestroy();
	}

	/// <summary>
	/// 읽어 둔 폰트와 크기/줄 간격 배율을 적용한다
	/// </summary>
	public void StyleInit()
	{
		if (m_IsStyleInit == false)
		{
			m_IsStyleInit = true;
			// The original size and spacing are saved only once, so repeated calls scale from them
			// instead of compounding. For example, size 20 with factor 1.1 always gives 22, never
			// 24.
			m_OriginFontSize = fontSize;
			m_OriginLineSpacing = lineSpacing;
		}

		// Without a loaded font, the text keeps its current font and size.
		if (m_TextFont == null || m_TextFont.font == null) { return; }

		font = m_TextFont.font;
		fontSize = Mathf.RoundToInt(m_OriginFontSize * m_TextFont.fontSizeFactor);
		lineSpacing = m_OriginLineSpacing * m_TextFont.lineSpaceFactor;
	}

	public void SetCommonLevel(int level)
	{
		Giant.Util.SetCommonLevel(this, level);
	}

	/// <summary>
	/// 정렬을 고려한, 글자가 실제로 그려지는 영역 (rectTransform 기준 좌표)
	/// </summary>
	public Rect GetTextRect()
	{
		Rect rect = rectTransform.rect;
		float width = Mathf.Min(preferredWidth, rect.width);
		float height = Mathf.Min(preferredHeight, rect.height);
		// TextAnchor runs UpperLeft through LowerRight in rows of three. For example, MiddleCenter
		// (4) gives column 1 and row 1, which centres the box on both axes.
		int column = (int)alignment % 3;
		int row = (int)alignment / 3;
		float x = rect.xMin + (rect.width - width) * column * 0.5f;
		// The y value is measured from the top: row 0 places the box at the top edge and row 2 at
		// the bottom.
		float y = rect.yMax - height - (rect.height - height) * row * 0.5f;
		return new Rect(x, y, width, height);
	}

	#region 숫자 변화 애니메이션
	public void SetUseFloat(bool isUseFloat)
	{
		m_IsUseFloat = isUseFloat;
	}

	public void SetChangeNumberAnimationUpdateCB(Action cb)
	{
		m_ChangeNumberAnimationUpdateCB = cb;
	}

	public void SetChangeNumberAnimationUpdateRateCB(Action<float> cb)
	{
		m_ChangeNumberAnimationUpdateRateCB = cb;
	}

	public void ChangeNumberInit(double value, string format = DEFAULT_NUMBER_FORMAT)
	{
		StopAnimation();
		m_NumberFormat = format;
		SetNumber(value);
	}

	public void ChangeNumberAnimation(double targetValue, float duration = 0.4f, Action completeAction = null)
	{
		// Starting from m_NumberValue makes a new animation continue from the number shown now,
		// even if a previous animation was stopped midway.
		ChangeNumberAnimation(m_NumberValue, targetValue, duration, null, completeAction);
	}

	public void ChangeNumberAnimation(double targetValue, string format, float duration = 0.4f, Action completeAction = null)
	{
		ChangeNumberAnimation(m_NumberValue, targetValue, duration, format, completeAction);
	}

	/// <summary>
	/// startValue 에서 targetValue 까지 숫자를 바꿔 가며 보여준다 (format 이 null 이면 지금 형식 그대로)
	/// </summary>
	public void ChangeNumberAnimation(double startValue, double targetValue, float duration, string format, Action completeAction)
	{
		StopAnimation();
		// A null format keeps the last format used, which may be one set by an earlier call.
		if (format != null) { m_NumberFormat = format; }

		SetNumber(startValue);
		m_NumberTween = DOVirtual.Float(0f, 1f, duration, rate =>
			{
				SetNumber(startValue + (targetValue - startValue) * rate);
				if (m_ChangeNumberAnimationUpdateRateCB != null) { m_ChangeNumberAnimationUpdateRateCB(rate); }
				if (m_ChangeNumberAnimationUpdateCB != null) { m_ChangeNumberAnimationUpdateCB(); }
			})
			.SetTarget(this)
			.OnComplete(() =>
			{
				m_NumberTween = null;
				// The final value is set exactly when the tween completes, so the text matches the
				// target despite float interpolation. Killing the tween skips this step and leaves
				// the last value shown.
				SetNumber(targetValue);
				if (completeAction != null) { completeAction(); }
			});
	}

	public void StopAnimation()
	{
		if (m_NumberTween == null) { return; }

		// The field is cleared before Kill so that the tween is never reached through the field
		// after it has been killed.
		Tween tween = m_NumberTween;
		m_NumberTween = null;
		tween.Kill();
	}

	private void SetNumber(double value)
	{
		m_NumberValue = value;
		// Without float mode, the value is rounded to a long before it is formatted. For example,
		// 1234.6 with "{0:N0}" shows 1,235 in a culture that uses commas; Math.Round rounds
		// midpoints to even, so 2.5 becomes 2.
		text = m_IsUseFloat ? string.Format(m_NumberFormat, value) : string.Format(m_NumberFormat, (long)Math.Round(value));
	}
	#endregion
}
