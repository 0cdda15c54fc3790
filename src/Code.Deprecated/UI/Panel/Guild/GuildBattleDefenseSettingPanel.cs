/*
 * Lets the player set the defence of one guild battle giant slot: one giant and up to three
 * towers. Show reads the slot's current giant and towers from the account store, fills a left-hand
 * row of slot items, and fills a scroll list with the account's giants or towers, sorted by level.
 * Picking goes through an info popup opened by clicking a list item; its select button writes the
 * chosen id into the giant or the focused tower slot. When a giant is set, Hide sends the slot
 * index, giant id and tower ids to the server and completes the hide once that request ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 길드 배치설정 화면
/// </summary>
public class GuildBattleDefenseSettingPanel : Panel
{
    /// <summary>
    /// 토글 타입
    /// </summary>
    enum TabType
    {
        /// <summary>
        /// The values double as tab button indices: they are passed to OnTouchTabButton and
        /// compared with SelectedIndex.
        /// </summary>
        Giant = 0,
        Tower = 1,
    }
    
    /// <summary>
    /// Switches the scroll list between giants and towers; its callback is OnClickTabButton.
    /// </summary>
    [SerializeField]
    private TabButtonGroup m_TabButtonGroup = null;
    /// <summary>
    /// 스크롤랙트
    /// </summary>
    [SerializeField]
    private STScrollRect m_ScrollRect = null;
    /// <summary>
    /// 프리팹
    /// </summary>
    [SerializeField]
    private GiantListItem m_GiantListItemPrefab = null;

    [SerializeField]
    private TowerListItem m_TowerListItemPrefab = null;

    /// <summary>
    /// Parent for the single giant slot item created in Awake.
    /// </summary>
    [SerializeField]
    private Transform m_GuildGiantFormEditListItemParentTransform = null;

    [SerializeField]
    private GuildFormEditGiantListItem m_GuildFormEditGiantListItemPrefab = null;

    /// <summary>
    /// Parent for the three tower slot items created in Awake.
    /// </summary>
    [SerializeField]
    private Transform m_GameTowerListItemParentTransform = null;

    [SerializeField]
    private GameFormEditPlusListItem m_GameTowerListItemPrefab = null;

    /// <summary>
    /// The left popup browses the scroll list with arrows; the right popup is opened from the slot
    /// row and has no arrow action.
    /// </summary>
    [SerializeField]
    private GiantAndTowerInfoPopup m_LeftGiantAndTowerInfoPopupPrefab = null;
    [SerializeField]
    private GiantAndTowerInfoPopup m_RightGiantAndTowerInfoPopupPrefab = null;

    /// <summary>
    /// Popup opened from the scroll list; the arrow handlers update it and OnClickSelectButton
    /// hides it.
    /// </summary>
    private GiantAndTowerInfoPopup m_LeftGiantAndTowerInfoPopup;
    private GiantAndTowerInfoPopup m_RightGiantAndTowerInfoPopup;

    /// <summary>
    /// 새로 설정하려는 기가스 슬롯 인덱스
    /// </summary>
    private int m_GiantSlotIndex = 0;

    /// <summary>
    /// 선택된 기가스 아이디
    /// </summary>
    private int m_IDSelectGiant = 0;

    /// <summary>
    /// 선택된 타워들 아이디
    /// </summary>
    private List<int> m_IDSelectTowers = new List<int>() { 0, 0, 0 };

    private GuildFormEditGiantListItem m_SelectedGuildGiantFormEditListItem = null;
    /// <summary>
    /// Tower slot items, index-aligned with m_IDSelectTowers; the array length fixes the slot count
    /// at three.
    /// </summary>
    private GameFormEditPlusListItem[] m_SelectedGameTowerListItems = new GameFormEditPlusListItem[3];

    /// <summary>
    /// 선택된 기가스 아이템
    /// </summary>
    private GiantListItem m_SelectGiantListItem = null;
    /// <summary>
    /// 선택된 타워들 아이템
    /// </summary>
    private List<TowerListItem> m_SelectTowerListItems = new List<TowerListItem>() { null, null, null };

    /// <summary>
    /// Tower slot that receives the next picked tower; -1 means no tower slot is focused, which is
    /// the state while the Giant tab is shown.
    /// </summary>
    private int m_SelectedUITowerSlotIndex = 0;

    private List<GiantGiantData> m_GiantDataSortedList = new List<GiantGiantData>();
    private List<GiantTowerData> m_TowerDataSortedList = new List<GiantTowerData>();

    /// <summary>
    /// Scroll list index of the item shown in the left popup; the arrow buttons move it and the
    /// select button picks the item at it.
    /// </summary>
    private int m_ShowInfoPopupListIndex;

    /// <summary>
    /// Creates the slot row once; each tower slot gets its index so OnClickSelectedTowerSlot can
    /// read it back as slotIndex.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.m_SelectedGuildGiantFormEditListItem = Giant.Util.MakeItem(this.m_GuildFormEditGiantListItemPrefab, this.m_GuildGiantFormEditListItemParentTransform).SetOnClickItem(this.OnClickSelectedGiantSlot).SetOnLongClickItem(this.OnLongClickSelectedGiantItem).SetSelect(true);
        for (int i = 0; i < this.m_SelectedGameTowerListItems.Length; i++)
        {
            this.m_SelectedGameTowerListItems[i] = Giant.Util.MakeItem(this.m_GameTowerListItemPrefab, this.m_GameTowerListItemParentTransform).SetOnClickItem(this.OnClickSelectedTowerSlot).SetLongOnClickItem(this.OnLongClickSelectedTowerItem).SetSelect(false).SetIndex(i);
        }
    }

    protected override void Show(params object[] values)
    {
        // The first value must be the giant slot index as an int; without it the panel returns
        // without completing its show animation.
        if (values == null || values.Length < 1)
        {
            return;
        }

        this.SortLists();
        this.ShowPanel((int)values[0]);
        this.CompleteShowAnimation();
    }

    protected override void Hide(params object[] values)
    {
        // A giant id of 0 means nothing was chosen, so nothing is sent.
        if (this.m_IDSelectGiant != 0)
        {
            Action successAction = () =>
            {
                this.CompleteHideAnimation();
            };
            // On failure the default error handling runs, then guild data is fetched again; the
            // hide completes whether that fetch succeeds or fails.
            Action<object> function = (error) =>
            {
                GiantHandler.DefaultRequestFailure(error);
                GiantHandler.Inst.doGetGuildData().SetSuccessAction(() =>
                {
                    this.CompleteHideAnimation();
                }).SetFailureAction(error2 =>
                {
                    this.CompleteHideAnimation();
                });
            };
            GiantHandler.Inst.doSetGiantInSlot(this.m_GiantSlotIndex, this.m_IDSelectGiant, this.m_IDSelectTowers).SetSuccessAction(successAction).SetFailureAction(function);
        }
        else
        {
            this.CompleteHideAnimation();
        }
    }

    private void ShowPanel(int slotIndex)
    {
        // Stored for Hide, which sends it with the selection.
        this.m_GiantSlotIndex = slotIndex;
        GiantSlot giantSlot;
        // With no entry for this slot, the giant id is set to 0 so Hide sends nothing, and the
        // method returns before the tabs and slot items are refreshed.
        if (!AccountDataStore.instance.guildBattleData.giantSlot.TryGetValue(slotIndex, out giantSlot))
        {
            this.m_IDSelectGiant = 0;
            return;
        }
        this.m_IDSelectGiant = giantSlot.idGiant;
        var towerDataEnum = giantSlot.tower.GetEnumerator();
        var towerDataCount = 0;
        // Tower ids are copied in the order the slot's tower collection enumerates them; e.g. two
        // towers give [a, b] and the loop below fills the rest to [a, b, 0].
        while (towerDataEnum.MoveNext())
        {
            this.m_IDSelectTowers[towerDataCount] = towerDataEnum.Current.Value.idTower;
            towerDataCount += 1;
        }

        for (int i = towerDataCount; i < this.m_IDSelectTowers.Count; i++)
        {
            this.m_IDSelectTowers[i] = 0;
        }
        this.m_SelectedGuildGiantFormEditListItem.SetMyData(this.m_IDSelectGiant).SetIndex(this.m_GiantSlotIndex);
        for (int i = 0; i < m_IDSelectTowers.Count; i++)
        {
            this.m_SelectedGameTowerListItems[i].SetData(this.m_IDSelectTowers[i], true);
        }

        // No tower slot is focused while the Giant tab opens.
        this.m_SelectedUITowerSlotIndex = -1;
        this.UpdateSelectedUITowerListItem();

        // The Giant tab is opened with OnClickTabButton registered as the tab callback.
        this.m_TabButtonGroup.Init(this.OnClickTabButton);
        this.m_TabButtonGroup.OnTouchTabButton((int)TabType.Giant);
    }

    private void SortLists()
    {
        this.m_GiantDataSortedList = AccountDataStore.instance.giants.Values.ToList();
        // Sorts by level, highest first, then by id, highest first; e.g. (level 5, id 10), (5,
        // 12), (3, 7) become (5, 12), (5, 10), (3, 7).
        this.m_GiantDataSortedList.Sort((x, y) => x.level == y.level ? x.idGiant == y.idGiant ? 0 : x.idGiant < y.idGiant ? 1 : -1 : x.level < y.level ? 1 : -1);
        this.m_TowerDataSortedList = AccountDataStore.instance.towers.Values.ToList();
        this.m_TowerDataSortedList.Sort((x, y) => x.level == y.level ? x.idTower == y.idTower ? 0 : x.idTower < y.idTower ? 1 : -1 : x.level < y.level ? 1 : -1);
    }

    /// <summary>
    /// 탭버튼 셋팅
    /// </summary>
    /// <param name="index"></param>
    private void OnClickTabButton(int index)
    {
        // The list is rebuilt from the sorted copies on every tab change, reusing pooled items.
        this.m_ScrollRect.Clear();
        switch (index)
        {
            case (int)TabType.Giant:
                // Cleared so it only ever refers to an item from this rebuild.
                this.m_SelectGiantListItem = null;
                foreach (GiantGiantData giantGiantData in this.m_GiantDataSortedList)
                {
                    bool isSelected = giantGiantData.idGiant == this.m_IDSelectGiant;
                    GiantListItem listItem = this.m_ScrollRect.GetReuseItem(this.m_GiantListItemPrefab).SetGuildBattleItem(giantGiantData, this.OnLongClickGiantListItem);
                    // Reused items may still hold this handler, so it is removed before being
                    // added to keep exactly one subscription.
                    listItem.onSelectAction -= this.OnClickGiantListItem;
                    listItem.onSelectAction += this.OnClickGiantListItem;
                    listItem.Selected(isSelected);
                    if (isSelected)
                    {
                        m_SelectGiantListItem = listItem;
                    }
                }
                this.UpdateSelectedUIItemFocus();
                break;

            case (int)TabType.Tower:
                // Clearing first keeps the item references aligned with the current rebuild.
                for (int i = 0; i < m_SelectTowerListItems.Count; i++)
                {
                    m_SelectTowerListItems[i] = null;
                }
                foreach (GiantTowerData towerData in m_TowerDataSortedList)
                {
                    // The position in m_IDSelectTowers is the slot the tower occupies, so the item
                    // is stored at the same index; -1 means the tower is in no slot.
                    int idx = m_IDSelectTowers.IndexOf(towerData.idTower);
                    TowerListItem listItem = this.m_ScrollRect.GetReuseItem(this.m_TowerListItemPrefab);
                    listItem.SetGuildBattleItem(towerData, OnLongClickTowerListItem);
                    listItem.onSelectAction -= this.OnClickTowerListItem;
                    listItem.onSelectAction += this.OnClickTowerListItem;
                    if (idx == -1)
                    {
                        listItem.Selected(false);
                        continue;
                    }
                    listItem.Selected(true);
                    m_SelectTowerListItems[idx] = listItem;
                }
                // Opening the Tower tab with no focus puts it on the first slot; a slot chosen
                // beforehand by OnClickSelectedTowerSlot is kept.
                if (this.m_SelectedUITowerSlotIndex == -1)
                {
                    this.m_SelectedUITowerSlotIndex = 0;
                }
                this.UpdateSelectedUIItemFocus();
                break;
        }

    }

    /// <summary>
    /// 좌측 포커스 셋팅
    /// </summary>
    private void UpdateSelectedUIItemFocus()
    {
        // Reads the tab group's current tab, so it must run after the tab has been switched.
        switch (this.m_TabButtonGroup.SelectedIndex)
        {
            case (int)TabType.Giant:
                // Leaving tower focus at -1 lets UpdateSelectedUITowerListItem highlight no tower
                // slot.
                this.m_SelectedUITowerSlotIndex = -1;
                this.m_SelectedGuildGiantFormEditListItem.SetSelect(true);
                this.UpdateSelectedUITowerListItem();
                break;

            case (int)TabType.Tower:
                this.m_SelectedGuildGiantFormEditListItem.SetSelect(false);
                this.UpdateSelectedUITowerListItem();
                break;
        }
    }

    private void UpdateSelectedUITowerListItem()
    {
        // Every slot is redrawn from m_IDSelectTowers; only the focused one is highlighted, and
        // with -1 none is.
        for (int i = 0; i < m_SelectedGameTowerListItems.Length; i++)
        {
            if (m_SelectedUITowerSlotIndex != i)
            {
                m_SelectedGameTowerListItems[i].SetData(m_IDSelectTowers[i], true).SetSelect(false);
                continue;
            }
            m_SelectedGameTowerListItems[i].SetData(m_IDSelectTowers[i], true).SetSelect(true);
        }
    }

    /// <summary>
    /// 상세 설명 팝업
    /// </summary>
    /// <param name="item"></param>
    private void OnLongClickGiantListItem(CharListItem item)
    {
        // The arrow buttons in the popup step through the scroll list via this action.
        Action<bool> action = this.OnClickMoveGiantButton;
        int id = item.GetID();
        m_ShowInfoPopupListIndex = m_ScrollRect.GetItemIndex(item);
        // The popup gets the browsed id and the currently chosen giant id; its select button leads
        // to OnClickSelectButton.
        m_LeftGiantAndTowerInfoPopup = GlobalPopupManager.Inst.ShowPopup(this.m_LeftGiantAndTowerInfoPopupPrefab,
            true, id, this.m_IDSelectGiant, action)
            .SetOnClickSelectButton(this.OnClickSelectButton);
    }
    private void OnLongClickTowerListItem(CharListItem item)
    {
        Action<bool> action = this.OnClickMoveTowerButton;
        int id = item.GetID();
        m_ShowInfoPopupListIndex = m_ScrollRect.GetItemIndex(item);
        // The comparison id is the tower in the focused slot; the Tower tab sets the focus to at
        // least 0 when it opens.
        m_LeftGiantAndTowerInfoPopup = GlobalPopupManager.Inst.ShowPopup(this.m_LeftGiantAndTowerInfoPopupPrefab,
            false, id, this.m_IDSelectTowers[m_SelectedUITowerSlotIndex], action)
            .SetOnClickSelectButton(this.OnClickSelectButton);
    }

    private void OnLongClickSelectedGiantItem(GuildFormEditGiantListItem item)
    {
        Action<bool> action = null;
        // The same id is passed for both values, and the popup is not kept in
        // m_LeftGiantAndTowerInfoPopup.
        GlobalPopupManager.Inst.ShowPopup(this.m_RightGiantAndTowerInfoPopupPrefab, true, item.idGiant, item.idGiant, action)
            .SetOnClickSelectButton(this.OnClickSelectButton);
    }

    private void OnLongClickSelectedTowerItem(GameFormEditPlusListItem item)
    {
        Action<bool> action = null;
        GlobalPopupManager.Inst.ShowPopup(this.m_RightGiantAndTowerInfoPopupPrefab, false, item.idTower, item.idTower, action)
            .SetOnClickSelectButton(this.OnClickSelectButton);
    }

    private void OnClickSelectButton(bool isGiant, int id)
    {
        if (isGiant)
        {
            // Picking the giant already chosen, or one the account store reports as broken, does
            // nothing and leaves the popup open.
            if (id == m_IDSelectGiant || AccountDataStore.instance.IsBrokenGiant(id))
            {
                return;
            }
            // Uses the item the popup currently shows, which the arrow buttons may have moved away
            // from the one first clicked.
            OnClickSelectGiantButton((CharListItem)m_ScrollRect[m_ShowInfoPopupListIndex]);
            // After a giant is chosen the Tower tab opens so towers can be placed next.
            m_TabButtonGroup.OnTouchTabButton((int)TabType.Tower);
        }
        else
        {
            // Picking the tower already in the focused slot does nothing and leaves the popup
            // open.
            if (m_IDSelectTowers[m_SelectedUITowerSlotIndex] == id)
            {
                return;
            }

            // A tower may sit in only one slot, so a slot already holding it is emptied first.
            int brokenRemoveIndex = m_IDSelectTowers.IndexOf(id);
            if (brokenRemoveIndex != -1)
            {
                m_IDSelectTowers[brokenRemoveIndex] = 0;
            }
            OnClickSelectTowerButton((CharListItem)m_ScrollRect[m_ShowInfoPopupListIndex]);

            // Focus then moves to the next slot and wraps; e.g. after slot 2 it returns to slot 0.
            if (m_SelectedUITowerSlotIndex + 1 < m_IDSelectTowers.Count)
            {
                m_SelectedUITowerSlotIndex++;
            }
            else
            {
                m_SelectedUITowerSlotIndex = 0;
            }
            UpdateSelectedUIItemFocus();
        }

        m_LeftGiantAndTowerInfoPopup.Hide();
        m_LeftGiantAndTowerInfoPopup = null;
    }

    private void OnClickMoveGiantButton(bool isLeft)
    {
        // The popup is refreshed with the id of the newly reached item and the current giant for
        // comparison.
        MoveIndexNext(isLeft);
        GiantListItem giantListItem = m_ScrollRect.GetItemByIndex(m_ShowInfoPopupListIndex) as GiantListItem;
        int id = giantListItem.GetID();
        m_LeftGiantAndTowerInfoPopup.UpdatePopupData(id, m_IDSelectGiant);
    }
    private void OnClickMoveTowerButton(bool isLeft)
    {
        MoveIndexNext(isLeft);
        TowerListItem towerListItem = m_ScrollRect.GetItemByIndex(m_ShowInfoPopupListIndex) as TowerListItem;
        int id = towerListItem.GetID();
        m_LeftGiantAndTowerInfoPopup.UpdatePopupData(id, m_IDSelectTowers[m_SelectedUITowerSlotIndex]);
    }

    /// <summary>
    /// Wraps at both ends; with five items, moving left from 0 gives 4 and moving right from 4
    /// gives 0.
    /// </summary>
    private void MoveIndexNext(bool isLeft)
    {
        if (isLeft)
        {
            if (m_ShowInfoPopupListIndex - 1 < 0)
            {
                m_ShowInfoPopupListIndex = m_ScrollRect.count - 1;
                return;
            }
            m_ShowInfoPopupListIndex--;
        }
        else
        {
            if (m_ShowInfoPopupListIndex + 1 >= m_ScrollRect.count)
            {
                m_ShowInfoPopupListIndex = 0;
                return;
            }
            m_ShowInfoPopupListIndex++;
        }
    }

    private void OnClickGiantListItem(CharListItem charListItem)
    {
        // A plain click opens the same popup as a long click; the selection only changes through
        // the popup's select button.
        OnLongClickGiantListItem(charListItem);
    }
    private void OnClickSelectGiantButton(CharListItem charListItem)
    {
        GiantListItem listItem = charListItem as GiantListItem;
        // Choosing the already selected item changes nothing.
        if (listItem == this.m_SelectGiantListItem)
        {
            return;
        }
        this.m_IDSelectGiant = listItem.GetID();
        if (this.m_SelectGiantListItem != null)
        {
            this.m_SelectGiantListItem.Selected(false);
        }
        this.m_SelectGiantListItem = listItem;
        this.m_SelectGiantListItem.Selected(true);
        // The chosen giant is shown in the left slot item and highlighted; the tower selection is
        // left as it is.
        this.m_SelectedGuildGiantFormEditListItem.SetMyData(this.m_SelectGiantListItem.GetID());
        this.m_SelectedGuildGiantFormEditListItem.SetSelect(true);
    }

    private void OnClickTowerListItem(CharListItem charListItem)
    {
        OnLongClickTowerListItem(charListItem);
    }

    /// <summary>
    /// 선택된 타워 등록
    /// </summary>
    /// <param name="charListItem"></param>
    private void OnClickSelectTowerButton(CharListItem charListItem)
    {
        // Towers can only be placed once a giant is chosen; otherwise a message is shown and
        // nothing changes.
        if (this.m_IDSelectGiant == 0)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.GUILD_DEFENSE_SETTING_SELECT_GIANT);
            return;
        }
        TowerListItem listItem = charListItem as TowerListItem;

        // An item already held by a slot is unmarked first; the steps below mark it again for the
        // focused slot.
        if (m_SelectTowerListItems.Contains(listItem))
        {
            listItem.Selected(false);
        }

        this.m_IDSelectTowers[m_SelectedUITowerSlotIndex] = listItem.GetID();
        // The item that held the focused slot before is unmarked in the list.
        if (this.m_SelectTowerListItems[m_SelectedUITowerSlotIndex] != null)
        {
            this.m_SelectTowerListItems[m_SelectedUITowerSlotIndex].Selected(false);
        }
        this.m_SelectTowerListItems[m_SelectedUITowerSlotIndex] = listItem;
        this.m_SelectTowerListItems[m_SelectedUITowerSlotIndex].Selected(true);
        // Redraws the slot row so the new tower id shows in the focused slot.
        UpdateSelectedUITowerListItem();
    }

    public void OnClickSelectedGiantSlot(GuildFormEditGiantListItem item)
    {
        // From the Tower tab, a click on the giant slot switches tabs and closes the left popup;
        // on the Giant tab it only refreshes the focus.
        if (this.m_TabButtonGroup.SelectedIndex != (int)TabType.Giant)
        {
            this.m_TabButtonGroup.OnTouchTabButton((int)TabType.Giant);
            GlobalPopupManager.Inst.HidePopup(m_LeftGiantAndTowerInfoPopupPrefab);
            return;
        }
        UpdateSelectedUIItemFocus();
    }

    public void OnClickSelectedTowerSlot(GameFormEditPlusListItem item)
    {
        // Set before switching tabs so the Tower tab keeps this slot focused instead of resetting
        // to slot 0.
        this.m_SelectedUITowerSlotIndex = item.slotIndex;
        if (this.m_TabButtonGroup.SelectedIndex != (int)TabType.Tower)
        {
            this.m_TabButtonGroup.OnTouchTabButton((int)TabType.Tower);
            GlobalPopupManager.Inst.HidePopup(m_LeftGiantAndTowerInfoPopupPrefab);
            return;
        }
        UpdateSelectedUIItemFocus();
    }
}
