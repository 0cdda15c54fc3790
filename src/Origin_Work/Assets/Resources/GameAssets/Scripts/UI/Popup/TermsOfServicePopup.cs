/*
 * Asks the player to agree to the terms and the privacy policy before starting. Each checkbox
 * button flips its own flag and refreshes the view; the start button is enabled only with both
 * flags set, and it saves the terms version from settings data and then closes the popup.
 */
using UnityEngine;

/// <summary>
/// 약관 확인 팝업 - 회원가입과 동일
/// </summary>
public class TermsOfServicePopup : PopupUI
{
    [SerializeField]
    private UICheckBox m_TermsCheckBox;
    [SerializeField]
    private UICheckBox m_PrivacyCheckBox;

    [SerializeField]
    private STButton m_StartButton;
    [SerializeField]
    private STGrayScaleGroup m_StartButtonGrayScaleGroup;

    /// <summary>
    /// The flags live on the instance and are not reset by Show, so a reopened popup keeps earlier
    /// choices.
    /// </summary>
    private bool m_isTermsAgree = false;
    private bool m_isPrivacyAgree = false;

    public override void Show(params object[] values)
    {
        base.Show(values);

        ShowPopup();
    }
    
    public override void Hide(params object[] values)
    {
        base.Hide(values);

        HidePopup();
    }

    private void ShowPopup()
    {
        UpdateUI();
        
        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    public void OnClickTermsBtn()
    {
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_TERMS_URL));
    }

    // 동의 체크
    public void OnClickTermsCheckBtn()
    {
        m_isTermsAgree = !m_isTermsAgree;       // 뒤집기
        
        UpdateUI();
    }

    public void OnClickPrivacyBtn()
    {
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_PRIVACY_URL));
    }

    // 동의 체크
    public void OnClickPrivacyCheckBtn()
    {
        m_isPrivacyAgree = !m_isPrivacyAgree;       // 뒤집기

        UpdateUI();
    }

    public void OnClickStartBtn()
    {
        // 로컬 데이터로 저장하기
        DeviceSaveManager.Inst.SaveTermsVersion(Datatable.Inst.settingData.TermsOfServiceVersion);
        
        Hide();
    }

    // 확인에 따른 UI 상태 설정
    private void UpdateUI()
    {
        m_TermsCheckBox.SetCheckBoxOn(m_isTermsAgree);
        m_PrivacyCheckBox.SetCheckBoxOn(m_isPrivacyAgree);
        
        // Gray when either flag is false; for example terms agreed but privacy not leaves the
        // start button disabled and the gray group on.
        bool isGrayEnable = !m_isTermsAgree || !m_isPrivacyAgree;

        m_StartButton.enabled = !isGrayEnable;
        m_StartButtonGrayScaleGroup.SetActive(isGrayEnable);
    }
}
