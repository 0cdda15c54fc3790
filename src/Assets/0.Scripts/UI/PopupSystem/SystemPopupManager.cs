/*
 * Builds system popups by turning every UITextEnum argument into a string through
 * Datatable.Inst.GetUIText. Overloads that leave out button labels fill in COMMON_OK and
 * COMMON_CANCEL. The chosen prefab field and the final argument list then go to the inherited
 * ShowPopup<T>. Overloads chain from enum forms to string forms and then to the overloads that
 * call ShowPopup, which are the only ones that read a prefab field. Awake publishes the instance
 * through the static Inst, so callers must not reach Inst before this component has woken.
 */
using System.Collections.Generic;

/// <summary>
/// 시스템 팝업 생성 함수 모아놓은 클래스
/// </summary>
public class SystemPopupManager : SystemBasePopupManager {
    /// <summary>
    /// Inspector-assigned prefabs; each one is read only by the Show method that returns its
    /// component type.
    /// </summary>
    [UnityEngine.SerializeField] SystemTitleOneButtonPopup m_TitleOneButtonPopupPrefab;
    [UnityEngine.SerializeField] SystemTitleTwoButtonPopup m_TitleTwobuttonPopupPrefab;
    [UnityEngine.SerializeField] SystemTwoButtonPopup m_TwoButtonPopupPrefab;
    [UnityEngine.SerializeField] SystemTwoButtonCostPopup m_TwoButtonCostPopupPrefab;
    [UnityEngine.SerializeField] SystemTwoButtonCostRewardPopup m_TwoButtonCostRewardPopupPrefab;
    [UnityEngine.SerializeField] SystemThreeButtonPopup m_ThreeButtonPopupPrefab;
    [UnityEngine.SerializeField] SystemCheckPopup m_CheckPopupPrefab;
    /// <summary>
    /// Has the same component type as m_CheckPopupPrefab. Only ShowCheckLeftSystemPopup uses it, so
    /// the two check popups differ only by which prefab is shown.
    /// </summary>
    [UnityEngine.SerializeField] SystemCheckPopup m_CheckLeftPopupPrefab;
    [UnityEngine.SerializeField] private BaseLootingPopup m_BaseLootingPopupPrefab;
    [UnityEngine.SerializeField] private BaseLootingNPCPopup m_BaseLootingNPCPopupPrefab;

    /// <summary>
    /// Stays null until some instance runs Awake. If a second instance wakes, it overwrites this
    /// one.
    /// </summary>
    private static SystemPopupManager m_Inst;
    public static SystemPopupManager Inst {
        get { return m_Inst; }
    }

    protected override void Awake() {
        // The base class wakes first, and only then is the instance published to callers.
        base.Awake();
        m_Inst = this;
    }

    #region Methods

    public SystemTitleOneButtonPopup ShowTitleOneButtonPopup(UITextEnum title, UITextEnum text) {
        return ShowTitleOneButtonPopup(Datatable.Inst.GetUIText(title), Datatable.Inst.GetUIText(text));
    }
    /// <summary>
    /// Supplies COMMON_OK as the single button label, so only title and body need to be given.
    /// </summary>
    public SystemTitleOneButtonPopup ShowTitleOneButtonPopup(string title, string text) {
        return ShowTitleOneButtonPopup(title, text, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK));
    }
    public SystemTitleOneButtonPopup ShowTitleOneButtonPopup(string title, string text, string buttonText) {
        return ShowPopup<SystemTitleOneButtonPopup>(m_TitleOneButtonPopupPrefab, title, text, buttonText);
    }

    public SystemTitleTwoButtonPopup ShowTitleTwoButtonPopup(UITextEnum title, UITextEnum text) {
        return ShowTitleTwoButtonPopup(Datatable.Inst.GetUIText(title), Datatable.Inst.GetUIText(text));
    }
    public SystemTitleTwoButtonPopup ShowTitleTwoButtonPopup(string title, string text) {
        // Supplies COMMON_OK and COMMON_CANCEL. The four-argument overload is the only way to
        // change both labels.
        return ShowTitleTwoButtonPopup(title, text, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL));
    }
    public SystemTitleTwoButtonPopup ShowTitleTwoButtonPopup(string title, string text, string okButtonText, string cancelButtonText) {
        return ShowPopup<SystemTitleTwoButtonPopup>(m_TitleTwobuttonPopupPrefab, title, text, okButtonText, cancelButtonText);
    }

    public SystemTwoButtonPopup ShowTwoButtonPopup(UITextEnum text) {
        return ShowTwoButtonPopup(Datatable.Inst.GetUIText(text));
    }
    public SystemTwoButtonPopup ShowTwoButtonPopup(string text) {
        // Fills both labels. The overloads below that take okButtonText always fill only the
        // cancel label with COMMON_CANCEL.
        return ShowTwoButtonPopup(text, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL));
    }
    /// <summary>
    /// The mixed enum/string overloads let the body and the OK label each be a table key or a ready
    /// string. Each one converts its enum parts and forwards to a string overload.
    /// </summary>
    public SystemTwoButtonPopup ShowTwoButtonPopup(UITextEnum text, UITextEnum okButtonText) {
        return ShowTwoButtonPopup(Datatable.Inst.GetUIText(text), Datatable.Inst.GetUIText(okButtonText));
    }
    public SystemTwoButtonPopup ShowTwoButtonPopup(UITextEnum text, string okButtonText) {
        return ShowTwoButtonPopup(Datatable.Inst.GetUIText(text), okButtonText);
    }    
    public SystemTwoButtonPopup ShowTwoButtonPopup(string text, UITextEnum okButtonText) {
        return ShowTwoButtonPopup(text, Datatable.Inst.GetUIText(okButtonText));
    }
    public SystemTwoButtonPopup ShowTwoButtonPopup(string text, string okButtonText) {
        return ShowTwoButtonPopup(text, okButtonText, Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL));
    }
    public SystemTwoButtonPopup ShowTwoButtonPopup(UITextEnum text, string okButtonText, string cancelButtonText) {
        return ShowTwoButtonPopup(Datatable.Inst.GetUIText(text), okButtonText, cancelButtonText);
    }
    public SystemTwoButtonPopup ShowTwoButtonPopup(string text, string okButtonText, string cancelButtonText) {
        return ShowPopup<SystemTwoButtonPopup>(m_TwoButtonPopupPrefab, text, okButtonText, cancelButtonText);
    }

    /// <summary>
    /// OK and Cancel default to the common labels. The third button's label always has to be given.
    /// </summary>
    public SystemThreeButtonPopup ShowThreeButtonPopup(UITextEnum text, UITextEnum moreButtonText) {
        return ShowThreeButtonPopup(Datatable.Inst.GetUIText(text), 
                                    Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), 
                                    Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL), 
                                    Datatable.Inst.GetUIText(moreButtonText));
    }
    public SystemThreeButtonPopup ShowThreeButtonPopup(string text, UITextEnum moreButtonText) {
        return ShowThreeButtonPopup(text, 
                                    Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), 
                                    Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL), 
                                    Datatable.Inst.GetUIText(moreButtonText));
    }
    public SystemThreeButtonPopup ShowThreeButtonPopup(UITextEnum text, UITextEnum okButtonText, UITextEnum cancelButtonText, UITextEnum moreButtonText) {
        return ShowThreeButtonPopup(Datatable.Inst.GetUIText(text),
                                    Datatable.Inst.GetUIText(okButtonText),
                                    Datatable.Inst.GetUIText(cancelButtonText),
                                    Datatable.Inst.GetUIText(moreButtonText));
    }
    public SystemThreeButtonPopup ShowThreeButtonPopup(UITextEnum text, string okButtonText, string cancelButtonText, string moreButtonText) {
        return ShowThreeButtonPopup(Datatable.Inst.GetUIText(text), okButtonText, cancelButtonText, moreButtonText);
    }
    public SystemThreeButtonPopup ShowThreeButtonPopup(string text, UITextEnum okButtonText, UITextEnum cancelButtonText, UITextEnum moreButtonText) {
        return ShowThreeButtonPopup(text, 
                                    Datatable.Inst.GetUIText(okButtonText), 
                                    Datatable.Inst.GetUIText(cancelButtonText), 
                                    Datatable.Inst.GetUIText(moreButtonText));
    }
    public SystemThreeButtonPopup ShowThreeButtonPopup(string text, string okButtonText, string cancelButtonText, string moreButtonText) {
        return ShowPopup<SystemThreeButtonPopup>(m_ThreeButtonPopupPrefab, text, okButtonText, cancelButtonText, moreButtonText);
    }

    /// <summary>
    /// The cost popup takes an item id and an amount. The cost overloads never default the cancel
    /// label here; only OK defaults to COMMON_OK.
    /// </summary>
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(UITextEnum text, int idItem, int cost) {
        return ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(text), idItem, cost);
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(string text, int idItem, int cost) {
        return ShowTwoButtonCostPopup(text, idItem, cost, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK));
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(UITextEnum text, int idItem, int cost, UITextEnum okButtonText) {
        return ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(text), idItem, cost, Datatable.Inst.GetUIText(okButtonText));
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(UITextEnum text, int idItem, int cost, string okButtonText) {
        return ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(text), idItem, cost, okButtonText);
    }
    /// <summary>
    /// SpecialItemID.CovertToDataFieldType decides the path. An id that maps to anything other than
    /// PlayerDataFieldType.None is re-routed to the PlayerDataFieldType overload, so the popup gets
    /// the field type instead of the id.
    /// </summary>
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(string text, int idItem, int cost, string okButtonText) {
        var dataFieldType = SpecialItemID.CovertToDataFieldType(idItem);

        if (dataFieldType != PlayerDataFieldType.None) {
            return ShowTwoButtonCostPopup(text, dataFieldType, cost, okButtonText);
        }

        // This is reached only for ids with no player-data mapping. It uses the same prefab as the
        // field-type path, but ShowPopup receives the raw int id.
        return ShowPopup<SystemTwoButtonCostPopup>(m_TwoButtonCostPopupPrefab, text, idItem, cost, okButtonText);
    }

    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(UITextEnum text, PlayerDataFieldType costType, int cost) {
        return ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(text), costType, cost);
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(string text, PlayerDataFieldType costType, int cost) {
        return ShowTwoButtonCostPopup(text, costType, cost, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK));
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(UITextEnum text, PlayerDataFieldType costType, int cost, string okButtonText) {
        return ShowTwoButtonCostPopup(Datatable.Inst.GetUIText(text), costType, cost, okButtonText);
    }
    public SystemTwoButtonCostPopup ShowTwoButtonCostPopup(string text, PlayerDataFieldType costType, int cost, string okButtonText) {
        // This is the field-type terminal. Both cost paths hand m_TwoButtonCostPopupPrefab to
        // ShowPopup, and they differ only in whether the second argument is a PlayerDataFieldType
        // or an int.
        return ShowPopup<SystemTwoButtonCostPopup>(m_TwoButtonCostPopupPrefab, text, costType, cost, okButtonText);
    }

    /// <summary>
    /// Takes a list of (field type, amount) pairs and always labels the button COMMON_OK. It has no
    /// UITextEnum overload, so the body text must already be a string.
    /// </summary>
    public SystemTwoButtonCostRewardPopup ShowTwobuttonCostRewardPopup(string text, List<KeyValuePair<PlayerDataFieldType, int>> resourceList) {
        return ShowPopup<SystemTwoButtonCostRewardPopup>(m_TwoButtonCostRewardPopupPrefab, text, resourceList, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK));
    }

    /// <summary>
    /// The looting popups receive only their prefab. Any content has to be set on the returned
    /// component by the caller.
    /// </summary>
    public BaseLootingPopup ShowBaseLootingPopup() {
        return ShowPopup<BaseLootingPopup>(m_BaseLootingPopupPrefab);
    }

    public BaseLootingNPCPopup ShowBaseLootingNPCPopup() {
        return ShowPopup<BaseLootingNPCPopup>(m_BaseLootingNPCPopupPrefab);
    }   

    public SystemCheckPopup ShowCheckSystemPopup(string text, string checkText) {
        // Passes string.Empty as the center button label unless the three-argument overload
        // supplies one.
        return ShowCheckSystemPopup(text, checkText, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL), string.Empty);
    }
    public SystemCheckPopup ShowCheckSystemPopup(string text, string checkText, string centerButtonText) {
        return ShowCheckSystemPopup(text, checkText, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL), centerButtonText);
    }
    public SystemCheckPopup ShowCheckSystemPopup(string text, string checkText, string okButtonText, string cancelButtonText, string centerButtonText) {
        return ShowPopup<SystemCheckPopup>(m_CheckPopupPrefab, text, checkText, okButtonText, cancelButtonText, centerButtonText);
    }

    /// <summary>
    /// The left-aligned variant has no three-argument form, so it passes string.Empty for the
    /// center label unless the full overload is used.
    /// </summary>
    public SystemCheckPopup ShowCheckLeftSystemPopup(string text, string checkText) {
        return ShowCheckLeftSystemPopup(text, checkText, Datatable.Inst.GetUIText(UITextEnum.COMMON_OK), Datatable.Inst.GetUIText(UITextEnum.COMMON_CANCEL), string.Empty);
    }
    public SystemCheckPopup ShowCheckLeftSystemPopup(string text, string checkText, string okButtonText, string cancelButtonText, string centerButtonText) {
        return ShowPopup<SystemCheckPopup>(m_CheckLeftPopupPrefab, text, checkText, okButtonText, cancelButtonText, centerButtonText);
    }
    #endregion Methods
}
