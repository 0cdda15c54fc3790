/*
 * A selectable answer row in a tutorial event. SetData stores the row's text and the event trigger
 * id it stands for. A click hands the item itself to the callback given to SetClickAction, so the
 * owner can read idEventTrigger. PlayShowAnimation fades the row in and returns the tween so the
 * caller can sequence it.
 */
using UnityEngine;
using System;
using STDOTweenExtensions;
using DG.Tweening;

public class UITutorialEventAnswerItem : MonoBehaviour
{
    #region Field
    [SerializeField]
    private UnityEngine.UI.LayoutElement m_LayoutElement;

    [SerializeField]
    private RectTransform m_RootRectTransform;

    [SerializeField]
    private CanvasGroup m_RootCanvasGroup;

    [SerializeField]
    private STImage m_BackgroundImage;

    [SerializeField]
    private STText m_MessageText;

    private int m_IDEventTrigger;

    private Action<UITutorialEventAnswerItem> m_ClickAction;
    #endregion // Field

    #region Property
    /// <summary>
    /// Reports the layout element's minimum height, not the current height of the rect.
    /// </summary>
    public float layoutHeight
    {
        get
        {
            return m_LayoutElement.minHeight;
        }
    }

    public int idEventTrigger
    {
        get
        {
            return m_IDEventTrigger;
        }
    }
    #endregion // Property

    public void SetClickAction(Action<UITutorialEventAnswerItem> clickAction)
    {
        m_ClickAction = clickAction;
    }

    public Tween PlayShowAnimation()
    {
        // Alpha is reset to 0 first, so the 0.2 second fade always starts from invisible, even
        // when it is replayed.
        m_RootCanvasGroup.alpha = 0f;

        return m_RootCanvasGroup.DOAlpha(1f, 0.2f).SetEase(Ease.InSine).SetIsBlockInputEvent(true);
    }

    public void SetData(string text, int idEventTrigger)
    {
        m_MessageText.text = text;
        m_IDEventTrigger = idEventTrigger;
    }

    public void OnClickAction()
    {
        // If no callback has been registered, a click does nothing.
        if (m_ClickAction != null)
        {
            m_ClickAction(this);
        }        
    }
}
