/*
 * Dims the screen around one button during a tutorial step, leaving a hole over it, and can show a
 * caption in one corner. Show takes the target either as an int marker, looked up through
 * STGraphicManager, or as an STButton. It fades the background in when isShow is false, then moves
 * the center image and the four strips around the button's screen center. Hide fades the
 * background out, and only after that fade deactivates the object and calls CallNextAction, so the
 * tutorial advances on a cleared screen.
 */
using UnityEngine;

using DG.Tweening;
using STDOTweenExtensions;
using STExtensions;

public class UITutorialEventFocusItem : UITutorialEventItem
{
	[SerializeField]
	private CanvasGroup m_BackgroundCanvasGroup;
	[SerializeField]
	private STImage m_TopBackgroundImage;
	[SerializeField]
	private STImage m_RightBackgroundImage;
	[SerializeField]
	private STImage m_BottomBackgroundImage;
	[SerializeField]
	private STImage m_LeftBackgroundImage;
	[SerializeField]
	private STImage m_CenterBackgroundImage;

	[SerializeField]
	private GameObject m_focusObject;

	[SerializeField]
	private FocusTextGroup m_LeftTopTextGroup;
	[SerializeField]
	private FocusTextGroup m_RightTopTextGroup;
	[SerializeField]
	private FocusTextGroup m_LeftBottomTextGroup;
	[SerializeField]
	private FocusTextGroup m_RightBottomTextGroup;

	/// <summary>
	/// Holds the marker of the focused button. It stays 0 when the lookup fails or when a button is
	/// passed in directly.
	/// </summary>
	private int m_marker;
    public int marker
    {
        get
        {
            return m_marker;
        }
    }

	/// <summary>
	/// Cached once in Awake from the center image's rect. The strip sizes in SetBackgroundImage
	/// subtract it so that each strip ends at the hole's edge.
	/// </summary>
	private Vector2 m_CenterBackgroundHalfSize;

	/// <summary>
	/// Passed by ref to SetScreenPoint, which can assign it.
	/// </summary>
	private Canvas m_RootCanvas;

	private RectTransform m_TopTransformRef;
	private RectTransform m_RightTransformRef;
	private RectTransform m_BottomTransformRef;
	private RectTransform m_LeftTransformRef;
	private RectTransform m_CenterTransformRef;
	private RectTransform m_FocusTransformRef;

	private void Awake()
	{
		m_TopTransformRef = m_TopBackgroundImage.rectTransform;
		m_RightTransformRef = m_RightBackgroundImage.rectTransform;
		m_BottomTransformRef = m_BottomBackgroundImage.rectTransform;
		m_LeftTransformRef = m_LeftBackgroundImage.rectTransform;
		m_CenterTransformRef = m_CenterBackgroundImage.rectTransform;
		m_FocusTransformRef = m_focusObject.transform as RectTransform;

		m_CenterBackgroundHalfSize = m_CenterTransformRef.rect.size * 0.5f;

		// Corner captions start hidden so that only the one picked by Show appears.
		DisableTextGroups();
	}

	public override void Show(params object[] values)
	{
		base.Show(values);

		// Clears any caption left from an earlier Show before a new one is chosen.
		DisableTextGroups();

		// With three or more values, values[1] is the caption and values[2] is the corner.
		// values[0] is the target in both branches.
		if (values.Length > 2)
		{
			string text = (string)values[1];
			TextAnchor anchor = (TextAnchor)values[2];

			FocusTextGroup textGroup = null;
			// Only the four corner anchors pick a group. Any other anchor, such as MiddleCenter,
			// shows no caption, but the focus still runs.
			switch (anchor)
			{
				case TextAnchor.UpperLeft:
					textGroup = m_LeftTopTextGroup;
					break;
				case TextAnchor.UpperRight:
					textGroup = m_RightTopTextGroup;
					break;
				case TextAnchor.LowerLeft:
					textGroup = m_LeftBottomTextGroup;
					break;
				case TextAnchor.LowerRight:
					textGroup = m_RightBottomTextGroup;
					break;
				default:
					break;
			}
			if (textGroup != null)
			{
				textGroup.Show(text, 0.5f);
			}

			// Focus Item.
			if (values[0].GetType() == typeof(int))
			{
				ShowItem((int)values[0]);
			}
			else
			{
				ShowItem((STButton)values[0]);
			}
		}
		else
		{
			if (values[0].GetType() == typeof(int))
			{
				ShowItem((int)values[0]);
			}
			else
			{
				ShowItem((STButton)values[0]);
			}
		}
	}

	private void ShowItem(int marker)
	{
		// Reset first so that a failed lookup leaves marker at 0 rather than at the previous
		// target.
		m_marker = 0;

		STButton button = STGraphicManager.inst.GetSTButton(marker);
		if (button == null)
		{
			return;
		}

		// Skipping the fade when the item is already shown lets a new Show move the hole without
		// the background flashing.
		if (isShow == false)
		{
			ShowAnimation();
		}

		m_marker = marker;

		SetBackgroundImage(button.rectTransformRef.GetCenterScreenPoint());
	}

	private void ShowItem(STButton button)
	{
		m_marker = 0;

		if (button == null)
		{
			return;
		}

		if (isShow == false)
		{
			ShowAnimation();
		}

		SetBackgroundImage(button.rectTransformRef.GetCenterScreenPoint());
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		HideItem();
	}

	private void HideItem()
	{
		HideAnimation();
	}

	private void ShowAnimation()
	{
		gameObject.SetActive(true);
		m_BackgroundCanvasGroup.alpha = 0f;
		// Fades to 0.7, not 1, so the dimming strips stay partly see-through.
		m_BackgroundCanvasGroup.DOAlpha(0.7f, 0.25f);

		m_focusObject.SetActive(true);
	}

	private void HideAnimation()
	{
		// The focus object is hidden at once, while the strips take 0.25 seconds to fade out.
		m_focusObject.SetActive(false);
		m_BackgroundCanvasGroup.alpha = 0.7f;
		m_BackgroundCanvasGroup.DOAlpha(0f, 0.25f)
								.OnCompleteAppend(() =>
								{
									// CallNextAction waits for the fade to finish, so the next
									// step starts only after the object is inactive.
									gameObject.SetActive(false);
									CallNextAction();
								})
								.SetIsBlockInputEvent(true);
	}

	private void SetBackgroundImage(Vector3 screenPosition)
	{
		m_FocusTransformRef.SetScreenPoint(screenPosition, ref m_RootCanvas);

		// The left and right strips follow only the center's y. Their x stays where the layout
		// placed it.
		m_CenterTransformRef.localPosition = m_FocusTransformRef.localPosition;

		m_LeftTransformRef.localPosition = new Vector3(m_LeftTransformRef.localPosition.x,
				m_CenterTransformRef.localPosition.y,
				m_LeftTransformRef.localPosition.z);

		m_RightTransformRef.localPosition = new Vector3(m_RightTransformRef.localPosition.x,
				m_CenterTransformRef.localPosition.y,
				m_RightTransformRef.localPosition.z);

		// Each strip spans from its own position to the hole's edge. For example, a top strip at y
		// 500 and a center at y 100 with half height 50 give 500 - 100 - 50 = 350.
		float topHeight = m_TopTransformRef.localPosition.y - m_CenterTransformRef.localPosition.y
				- m_CenterBackgroundHalfSize.y;

		float bottomHeight = m_CenterTransformRef.localPosition.y - m_BottomTransformRef.localPosition.y
				- m_CenterBackgroundHalfSize.y;

		float leftWidth = m_CenterTransformRef.localPosition.x - m_LeftTransformRef.localPosition.x
				- m_CenterBackgroundHalfSize.x;

		float rightWidth = m_RightTransformRef.localPosition.x - m_CenterTransformRef.localPosition.x
				- m_CenterBackgroundHalfSize.x;

		// Clamped at 0 so that a button near an edge, where the gap turns negative, gets an empty
		// strip instead of a negative size.
		m_TopTransformRef.sizeDelta = new Vector2(m_TopTransformRef.sizeDelta.x, Mathf.Max(topHeight, 0f));
		m_BottomTransformRef.sizeDelta = new Vector2(m_BottomTransformRef.sizeDelta.x, Mathf.Max(bottomHeight, 0f));

		// The side strips take the center's height so that they fill exactly the row the hole sits
		// in.
		m_LeftTransformRef.sizeDelta = new Vector2(Mathf.Max(leftWidth, 0f), m_CenterTransformRef.sizeDelta.y);
		m_RightTransformRef.sizeDelta = new Vector2(Mathf.Max(rightWidth, 0f), m_CenterTransformRef.sizeDelta.y);
	}

	private void DisableTextGroups()
	{
		m_RightTopTextGroup.Hide();
		m_RightBottomTextGroup.Hide();
		m_LeftTopTextGroup.Hide();
		m_LeftBottomTextGroup.Hide();
	}
}
