// -------------------------------------------------------------
// 체크박스 팝업 (체크박스 여부에 따른 콜백)
// -------------------------------------------------------------

using System;
using UnityEngine;
using UnityEngine.UI;

// -------------------------------------------------------------
// [[ SystemCheckPopup ]]
public class SystemCheckPopup : PopupUI
{
    #region [[ Variables ]]
    [SerializeField]
    STText m_ContentText = null;

    [SerializeField]
    STText m_CheckText = null;

    [SerializeField]
    STText m_OKButtonText = null;

    [SerializeField]
    STText m_CancelButtonText = null;

    [SerializeField]
    STText m_ETCButtonText = null;

    [SerializeField]
    GameObject m_ETCButton = null;

    [SerializeField]
    STImage m_CheckIconImage = null;

    [SerializeField]
    STGrayScaleGroup m_ETCGrayScaleGroup = null;

    [SerializeField]
    SpriteSet m_CheckSpriteSet = null;

    // 체크 필드
    bool m_IsChecked = false;

    // 콜백 함수
    Action<bool> m_OnClickOKButton = null;
    Action m_OnClickETCButton = null;
    Action m_OnClickCancelButton = null;
    #endregion

    #region [[ override PopupUI ]]

    public override void Show(params object[] values)
    {
        // Text is filled only with exactly five values: content, check label, OK, cancel and the
        // optional extra button label.
        if (values != null && values.Length == 5)
        {
            ShowPopup((string)values[0], (string)values[1], (string)values[2], (string)values[3], (string)values[4]);
        }

        base.Show(values);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        // Hide also deactivates the GameObject itself, in addition to the base hide.
        gameObject.SetActive(false);

        CompleteHideAnimation();
    }



    #endregion

    #region [[ event function ]]

    // 체크 버튼 클릭 시 호출
    public void OnClickCheckButton()
    {
        m_IsChecked = !m_IsChecked;
        SetCheckIconImage();
    }

    // 확인 버튼 클릭 시 호출
    public void OnClickOKButton()
    {
        // Hides before calling back; callbacks are not cleared on hide here, so they persist until
        // set again.
        Hide();
        m_OnClickOKButton?.Invoke(m_IsChecked);
    }

    // 기타 버튼 클릭 시 호출
    public void OnClickETCButton()
    {
        // While the extra button's gray group is active, clicks on it are ignored.
        if (m_ETCGrayScaleGroup.active)
            return;

        Hide();
        m_OnClickETCButton?.Invoke();
    }

    // 취소 버튼 클릭 시 호출
    public void OnClickCancelButton()
    {
        Hide();
        m_OnClickCancelButton?.Invoke();
    }

    #endregion

    #region [[ functions ]]
    
    public SystemCheckPopup SetOnClickOKButton(Action<bool> onClickOKButton)
    {
        m_OnClickOKButton = onClickOKButton;
        return this;
    }
    
    public SystemCheckPopup SetOnClickETCButton(Action onClickETCButton)
    {
        m_OnClickETCButton = onClickETCButton;
        return this;
    }

    public SystemCheckPopup SetOnClickCancelButton(Action onClickCancelButton)
    {
        m_OnClickCancelButton = onClickCancelButton;
        return this;
    }

    /// <summary>
    /// Gray state is both visual and a gate: OnClickETCButton returns early while it is active.
    /// </summary>
    public SystemCheckPopup SetETCButtonGrayScale(bool isGrayScale)
    {
        m_ETCGrayScaleGroup.SetActive(isGrayScale);
        return this;
    }
    
    void ShowPopup(string contentStr, string checkStr, string okButtonStr, string cancelButtonStr, string etcButtonStr)
    {
        m_IsChecked = false;

        m_ContentText.text = contentStr;
        m_CheckText.text = checkStr;
        m_OKButtonText.text = okButtonStr;
        m_CancelButtonText.text = cancelButtonStr;

        // Canvases are updated before the rebuild at the end so the new text sizes are known when
        // the layout is recomputed.
        Canvas.ForceUpdateCanvases();
        SetCheckIconImage();

        // A null or empty label hides the extra button entirely.
        if (string.IsNullOrEmpty(etcButtonStr))
        {
            m_ETCButton.SetActive(false);
        }
        else
        {
            m_ETCButton.SetActive(true);
            m_ETCButtonText.text = etcButtonStr;
        }

        // 팝업 사이즈 재계산
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    void SetCheckIconImage()
    {
        m_CheckIconImage.sprite = m_IsChecked ? m_CheckSpriteSet.GetSprite(SpriteType.Core_List_Check) : m_CheckSpriteSet.GetSprite(SpriteType.Core_List_Uncheck);
    }
    #endregion
}
