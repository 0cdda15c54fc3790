// -------------------------------------------------------------
// 소환 선택권 보상 팝업
// -------------------------------------------------------------

using System;
using System.Collections.Generic;
using UnityEngine;

// -------------------------------------------------------------
// [[ SelectSummonPopup ]]
public class SelectSummonPopup : PopupUI
{
    #region [[ Variables ]]
    /// <summary>
    /// Text component whose text ShowPopup sets to the hero or item selection title, depending on
    /// the voucher type.
    /// </summary>
    [SerializeField]
    STText m_TitleText = null;

    [SerializeField]
    SelectSummonInfo[] m_Infos = null;
    
    [SerializeField]
    SelectSummonListItem m_ListItemPrefab = null;

    /// <summary>
    /// Active (gray) while nothing is picked; OnClickItem turns it off and ClearSelectItem turns it
    /// back on.
    /// </summary>
    [SerializeField]
    STGrayScaleGroup m_ReceiveButtonGrayScaleGroup = null;

    [SerializeField]
    STText m_FilterRoleText = null;

    [SerializeField]
    STText m_FilterGroupText = null;

    [SerializeField]
    HeroFilterPopup m_HeroFilterPopupPrefab = null;

    // 콜백 함수
    Action m_OnSummon = null;

    /// <summary>
    /// The currently highlighted row; OnClickGetButton refuses to send a request while this is
    /// null.
    /// </summary>
    SelectSummonListItem m_SelectItem = null;

    /// <summary>
    /// Post identifier passed to the receive requests as a one-element array.
    /// </summary>
    string m_IDPost;
    int m_IDItem;
    int m_Index = 0;

    /// <summary>
    /// IDs read from the select-summon table for the current voucher; hero IDs are filtered from
    /// this list each time the hero view is rebuilt.
    /// </summary>
    List<int> m_TempIDs = null;
    ITEM_TYPE m_ItemType;   // 소환 선택권 타입

    // 필터
    ROLE m_CurrentRoleType = ROLE.NONE;
    GROUP m_CurrentGroupType = GROUP.NONE;

    [Serializable]
    class SelectSummonInfo
    {
        public GameObject m_ViewObject;
        public STScrollRect m_ScrollRect;
        public GameObject m_EmptyObject;
    }
    #endregion

    #region [[ Override PopupUI ]]

    /// <summary>
    /// Expects values[0] as the item ID (int) and values[1] as the post ID (string); with fewer
    /// than two values the previous content stays as it was.
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);
        if (values != null &&
            2 <= values.Length)
        {
            ShowPopup((int)values[0], (string)values[1]);
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        // Deselects the highlighted row so a reused list item does not come back already selected
        // on the next Show.
        if (m_SelectItem != null)
        {
            m_SelectItem.SetSelect(false);
            m_SelectItem = null;
        }
        CompleteHideAnimation();
    }
    #endregion

    #region [[ Set ]]

    public SelectSummonPopup SetOnSummon(Action onSummon)
    {
        m_OnSummon = onSummon;
        return this;
    }

    #endregion

    /// <summary>
    /// With no pick it only shows a type-specific prompt message; otherwise the hero path sends the
    /// HeroID looked up from the hero-select row, while the item path sends the select row ID
    /// itself, and both call ShowReward on success.
    /// </summary>
    public void OnClickGetButton()
    {
        if (m_SelectItem == null)
        {
            switch (m_ItemType)
            {
                case ITEM_TYPE.HERO_SELECT:
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.POPUP_SELECT_SUMMON_HERO);
                    break;
                case ITEM_TYPE.ITEM_SELECT:
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.POPUP_SELECT_SUMMON_ITEM);
                    break;
            }
            return;
        }
        switch (m_ItemType)
        {
            case ITEM_TYPE.HERO_SELECT:
                GiantHandler.Inst.doReceiveSelectHero(Datatable.Inst.dtHeroSelect[m_SelectItem
                    .idSelectItem].HeroID, new string[] { m_IDPost }).SetSuccessAction(ShowReward);
                break;
            case ITEM_TYPE.ITEM_SELECT:
                GiantHandler.Inst.doReceiveSelectItem(m_SelectItem.idSelectItem, new string[] { m_IDPost })
                    .SetSuccessAction(ShowReward);
                break;
        }
    }

    // 팝업 보여주기
    void ShowPopup(int idItem, string idPost)
    {
        m_IDPost = idPost;
        m_IDItem = idItem;
        m_SelectItem = null;

        Datatable.ItemBase itemBase;
        if (!Datatable.Inst.dtItemBase.TryGetValue(m_IDItem, out itemBase))
        {
            return;
        }
        // Val0 of this item row is the key into the select-summon hero or item table used below.
        m_ItemType = (ITEM_TYPE)itemBase.Type;

        // Any type other than HERO_SELECT uses view 1, so m_Infos needs at least two entries.
        m_Index = (m_ItemType == ITEM_TYPE.HERO_SELECT) ? 0 : 1;
        // ui 활성화
        for (int index = 0; index < m_Infos.Length; ++index)
        {
            m_Infos[index].m_ViewObject.SetActive(index == m_Index);
        }
        m_ReceiveButtonGrayScaleGroup.SetActive(true);

        switch (m_ItemType)
        {
            case ITEM_TYPE.HERO_SELECT:
                {
                    ShowHeroSelect(itemBase.Val0);
                    m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_SELECT_SUMMON_HERO);
                }
                break;
            case ITEM_TYPE.ITEM_SELECT:
                {
                    ShowItemSelect(itemBase.Val0);
                    m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_SELECT_SUMMON_ITEM);
                }
                break;
        }
    }

    /// <summary>
    /// Hides first, then runs the caller's callback, then opens the reward result popup.
    /// </summary>
    void ShowReward()
    {
        Hide();

        m_OnSummon?.Invoke();

        GlobalPopupManager.Inst.ShowRewardResultPopup(RewardResultPopupType.SelectSummon, 0);
    }

    void ShowHeroSelect(int idSelect)
    {
        // If the voucher has no entry, the method returns before the filter is reset or the list
        // is rebuilt.
        if (!Datatable.Inst.dtSelectSummonHeroDic.TryGetValue(idSelect, out m_TempIDs))
            return;

        // 필터 초기화
        SetHeroFilter(ROLE.NONE, GROUP.NONE);

        MakeHeroScrollView();
    }

    void MakeHeroScrollView()
    {
        // NONE on either axis means that axis is not checked; e.g. a role filter with group NONE
        // keeps every hero of that role in any group.
        Func<int, int, bool> _is_match_filter = (int role, int group) =>
        {
            if (m_CurrentRoleType != ROLE.NONE && role != (int)m_CurrentRoleType)
                return false;
            if (m_CurrentGroupType != GROUP.NONE && group != (int)m_CurrentGroupType)
                return false;

            return true;
        };

        // m_FilteredList holds hero-select IDs, and the list item factory below looks up the row
        // for each position from it.
        m_FilteredList.Clear();

        // 필터 적용 아이템만 리스트에 추가
        Datatable.HeroSelect heroSel;
        Datatable.CharData cData;
        for (int i = 0; i < m_TempIDs.Count; ++i)
        {
            if (Datatable.Inst.dtHeroSelect.TryGetValue(m_TempIDs[i], out heroSel))
            {
                cData = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, heroSel.HeroID);
                // Heroes with no character data are dropped, just like heroes that fail the
                // filter.
                if (cData != null && _is_match_filter(cData.Role, cData.Group))
                    m_FilteredList.Add(m_TempIDs[i]);
            }
        }

        var scrollRect = m_Infos[m_Index].m_ScrollRect;
        scrollRect.Clear();

        // Row count equals the filtered count, and each row's factory reads the hero-select row
        // for the same position in m_FilteredList.
        scrollRect.AddRange(m_FilteredList.Count, (index) =>
            scrollRect.GetReuseItem<SelectSummonListItem>(m_ListItemPrefab).SetSelectHero(Datatable.Inst.dtHeroSelect[
                    m_FilteredList[index]]).SetOnClickItem(OnClickItem));

        UpdateEmptyObject();
    }

    // 아이템 선택권일 경우
    void ShowItemSelect(int idSelect)
    {
        if (!Datatable.Inst.dtSelectSummonItemDic.ContainsKey(idSelect))
        {
            return;
        }

        // Item vouchers have no filter, so rows are built straight from the table without an
        // intermediate list.
        var scrollRect = m_Infos[m_Index].m_ScrollRect;
        scrollRect.Clear();

        m_TempIDs = Datatable.Inst.dtSelectSummonItemDic[idSelect];
        for (int i = 0; i < m_TempIDs.Count; ++i)
        {
            Datatable.ItemSelect itemSel;
            if (Datatable.Inst.dtItemSelect.TryGetValue(m_TempIDs[i], out itemSel))
            {
                scrollRect.GetReuseItem<SelectSummonListItem>(m_ListItemPrefab).SetSelectItem(itemSel).SetOnClickItem(OnClickItem);
            }
        }

        UpdateEmptyObject();
    }

    // 선택 가능한 아이템이 없을 경우 처리
    void UpdateEmptyObject()
    {
        // Shows the empty placeholder when the active view's scroll list holds zero rows, e.g.
        // when a filter matches no hero.
        m_Infos[m_Index].m_EmptyObject.SetActive(m_Infos[m_Index].m_ScrollRect.count <= 0);
    }

    // 아이템 선택 해제
    void ClearSelectItem()
    {
        if (m_SelectItem != null)
        {
            m_SelectItem.SetSelect(false);
        }
        m_SelectItem = null;
        m_ReceiveButtonGrayScaleGroup.SetActive(true);
    }

    // 아이템 클릭
    void OnClickItem(SelectSummonListItem item)
    {
        if (m_SelectItem != null)
        {
            m_SelectItem.SetSelect(false);
        }
        m_SelectItem = item;
        m_SelectItem.SetSelect(true);
        m_ReceiveButtonGrayScaleGroup.SetActive(false);
    }

    // 필터 버튼 클릭
    public void OnClickBtn_Filter()
    {
        GlobalPopupManager.Inst.ShowPopup<HeroFilterPopup>(m_HeroFilterPopupPrefab, m_CurrentRoleType, m_CurrentGroupType).
            SetOnApplyAction(OnFilterApply);
    }

    // 필터 Apply 버튼 클릭 시 호출
    void OnFilterApply(HeroFilterFlag flag)
    {
        // Rebuilds only when the role or group actually changed; the selection is cleared first
        // because the list is rebuilt and the old row may no longer be shown.
        if (m_CurrentRoleType != (ROLE)flag.roleType || m_CurrentGroupType != (GROUP)flag.groupType)
        {
            ClearSelectItem();
            SetHeroFilter((ROLE)flag.roleType, (GROUP)flag.groupType);
            MakeHeroScrollView();
        }
    }

    // 현재 필터 텍스트 세팅
    void SetHeroFilter(ROLE roleType, GROUP groupType)
    {
        m_CurrentRoleType = roleType;
        m_CurrentGroupType = groupType;
        // NONE uses a fixed text ID; otherwise the ID is a base plus the enum value, e.g. role
        // value 2 gives 101102.
        m_FilterRoleText.text = Datatable.Inst.GetUIText((UITextEnum)(roleType == ROLE.NONE ? 3024 : 101100 + (int)roleType));
        m_FilterGroupText.text = Datatable.Inst.GetUIText((UITextEnum)(groupType == GROUP.NONE ? 3025 : 101000 + (int)groupType));
    }

    /// <summary>
    /// Reused across rebuilds; MakeHeroScrollView clears it before each fill.
    /// </summary>
    List<int> m_FilteredList = new List<int>();
}
