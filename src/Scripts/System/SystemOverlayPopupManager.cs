/*
 * Popup manager for ticker notices and achievement reports. For as long as it exists, it listens
 * for user data updates from GiantHandler and, while a user is logged in, shows a report popup for
 * each cleared achievement group.
 */
using UnityEngine;

public class SystemOverlayPopupManager : PopupManager
{
    [SerializeField]
    private TickerInfoPopup m_TickerPopupPrefab;
    [SerializeField]
    private AchieveReportPopup m_AchieveReportPopupPrefab;
    
    private static SystemOverlayPopupManager m_Inst;
    public static SystemOverlayPopupManager Inst { get { return m_Inst; } }

    protected override void Awake()
    {
        base.Awake();
        m_Inst = this;
        
        GiantHandler.Inst.updateUserDelegate += OnUpdateUserData;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing here stops GiantHandler from calling back into a destroyed manager.
        GiantHandler.Inst.updateUserDelegate -= OnUpdateUserData;
    }
    
    public TickerInfoPopup ShowTickerPopup(long idNotice, string desc, float disappearTime)
    {
        return ShowPopup<TickerInfoPopup>(m_TickerPopupPrefab, idNotice, desc, disappearTime);
    }

    private void OnUpdateUserData(UserDataFlag updateUserDataflag)
    {
        if(LoginManager.Inst.isLogined == false)
            return;

        var clearAchieveList = AccountDataStore.instance.GetAchieveClearList();
        
        foreach (var achiveGroup in clearAchieveList)
        {
            // For each group, the current report popup from this prefab is hidden first, then the
            // group's own report is shown and the group is marked Read in achieveEffect.
            HidePopup<AchieveReportPopup>(m_AchieveReportPopupPrefab); // 팝업 중복 회수
            ShowPopup<AchieveReportPopup>(m_AchieveReportPopupPrefab, achiveGroup); // 팝업 표기
            AccountDataStore.instance.achieveEffect[achiveGroup] = (int)AchieveEffectType.Read; // Local에 리포트 표기 완료했으니 갱신.
        }
    }
}
