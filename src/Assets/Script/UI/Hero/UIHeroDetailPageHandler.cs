/*
 * Runs the hero screen at two depths: a pooled hero list and, once a hero is picked, a detail view
 * made of a main handler plus sub pages. Picking a hero hides the list and fills the main page;
 * after a half-second wait with input blocked, it opens the Info sub page together with the Base
 * page. Hero and item changes from the account store are merged through a bit mask into one
 * coroutine run on the next frame. That run refreshes the notification badges and, at Detail
 * depth, the main page and the sub pages. The main handler requests sub page changes through
 * ChangeSubPage.
 */
using System.Collections;
using UnityEngine;
using Util = AL.Util;

public class UIHeroDetailPageHandler : UICharacterPageHandler<HeroListItem>
{
    /// <summary>
    /// Bit flags combined in m_UpdateDataBit, so several kinds of change within one frame share one
    /// refresh.
    /// </summary>
    enum DataUpdate : byte
    {
        Hero = 1 << 0,
        Item = 1 << 1,
        Quest = 1 << 2,
    }

    public enum Depth : int
    {
        HeroList,
        Detail,
    }

    public Depth depth { get; private set; }


    /// <summary>
    /// Values are also indices into m_SubPageHandlers; Base is shown next to whichever page is
    /// current.
    /// </summary>
    public enum SubPageType : int
    {
        Base,
        Info,
        Level,
        Evo,
        Skill,
        Item,
    }

    /// <summary>
    /// Indices into m_SubTabNotiObjs.
    /// </summary>
    enum SubTabNotiType : int
    {
        Level,
        Evolution,
    }

    [SerializeField]
    Transform m_HeroListParentTransform;

    [SerializeField]
    SpriteSet m_IconNotiSpriteSet;

    [SerializeField]
    GameObject m_HeroListPrefab;

    [SerializeField]
    UIHeroMainHandler m_HeroMainHandler;

    [SerializeField]
    GameObject m_SubPageBackgroundObject;

    HeroList m_HeroList;

    /// <summary>
    /// If the object is deactivated before the pending coroutine runs, Unity stops the coroutine
    /// and these bits stay set, so OnEnable starts it again.
    /// </summary>
    byte m_UpdateDataBit;
    /// <summary>
    /// Value from the last ChangeSubPage call: a dtSkillSet key for the Skill page and the argument
    /// to GetEquipTreeItem for the Item page.
    /// </summary>
    int m_SubPageValue;

    GiantHeroData m_HeroData;
    /// <summary>
    /// Position of the shown hero in the list, used by the previous and next buttons.
    /// </summary>
    int m_HeroIndex;

    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so store updates are tracked for the object's
        // whole lifetime.
        AccountDataStore.instance.heroes.updateDelegate += UpdateHeroData;
        AccountDataStore.instance.items.updateDelegate += UpdateItemData;
        m_HeroMainHandler.SetOnChangePageAction(ChangeSubPage);
    }

    void OnEnable()
    {
        if (m_UpdateDataBit != 0)
            StartCoroutine("UpdateData");
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when the store instance is already null at destruction.
        if (AccountDataStore.instance != null)
        {
            AccountDataStore.instance.heroes.updateDelegate -= UpdateHeroData;
            AccountDataStore.instance.items.updateDelegate -= UpdateItemData;
        }
    }

    void UpdateHeroData(int key, GiantHeroData data)
    {
        CheckUpdateData((byte)DataUpdate.Hero);
    }

    void UpdateItemData(int key, int value)
    {
        CheckUpdateData((byte)DataUpdate.Item);
    }

    void CheckUpdateData(byte dataUpdateType)
    {
        // Ignores updates while inactive and updates whose kind is already pending.
        if (!gameObject.activeInHierarchy || (m_UpdateDataBit & dataUpdateType) > 0)
            return;

        // Only the first flag of a batch starts the coroutine; a hero change then an item change
        // in one frame give one run with mask 3.
        if (m_UpdateDataBit == 0)
            StartCoroutine("UpdateData");

        m_UpdateDataBit |= dataUpdateType;
    }

    IEnumerator UpdateData()
    {
        // Waits one frame so every change made in this frame is collected first.
        yield return null;

        CheckNotification();
        if (depth == Depth.Detail)
        {
            m_HeroMainHandler.UpdateData();
            UpdateSubPageData();
        }

        // Cleared after the refresh, so the next change starts a new run.
        m_UpdateDataBit = 0;
    }

    /// <summary>
    /// Reopening restores the earlier list state, otherwise the list opens fresh in Detail mode.
    /// Either way the screen returns to HeroList depth with the sub page background hidden.
    /// </summary>
    public void Init(bool isReOpen, params object[] args)
    {
        Init();

        if (isReOpen)
        {
            ReOpenHeroList();
        }
        else
        {
            m_HeroList.gameObject.SetActive(true);
            m_HeroList.OpenHeroList(HeroSelectMode.Detail);
        }

        depth = Depth.HeroList;
        m_SubPageBackgroundObject.SetActive(false);
    }

    public void ReOpenHeroList()
    {
        m_HeroList.gameObject.SetActive(true);
        m_HeroList.ReOpenHeroList();

        depth = Depth.HeroList;
        m_SubPageBackgroundObject.SetActive(false);
        CloseTab();
    }

    public override void Open()
    {
        base.Open();
        MakeHeroList();
        // Subscribed after MakeHeroList so the list exists; Close removes the subscription.
        m_HeroList.onClickHeroListItem += OnSelectItem;
    }

    public override void Close()
    {
        m_HeroList.onClickHeroListItem -= OnSelectItem;
        m_HeroList.Close();

        base.Close();
    }

    public override void OnSelectItem(HeroListItem item)
    {
        // StartCoroutine below cannot run on an inactive object.
        if (!gameObject.activeInHierarchy)
            return;

        m_HeroIndex = m_HeroList.GetIndex(item);
        SetItem(item);

        depth = Depth.Detail;

        m_HeroList.gameObject.SetActive(false);

        StartCoroutine(ShowHeroMain());
    }

    void SetItem(HeroListItem item)
    {
        base.OnSelectItem(item);

        m_HeroData = m_SelectedItem.GetHeroData();
        CheckNotification();

        m_HeroMainHandler.gameObject.SetActive(true);
        UpdateMainPage();
    }

    IEnumerator ShowHeroMain()
    {
        InputBlocker.inst.SetBlock(this);

        // Input stays blocked during this half-second wait and until the Info page is shown.
        yield return new WaitForSeconds(0.5f);

        SelectSubPage(-1, (int)SubPageType.Info, true);

        InputBlocker.inst.ResetBlock(this);
    }

    public void OnClickPrevHero()
    {
        // Stops at the first hero instead of wrapping.
        if (m_HeroIndex <= 0)
            return;

        --m_HeroIndex;
        ChangeItem();
    }

    public void OnClickNextHero()
    {
        // Stops at the last hero instead of wrapping.
        if (m_HeroIndex >= (m_HeroList.GetCount() - 1))
            return;

        ++m_HeroIndex;
        ChangeItem();
    }

    void ChangeItem()
    {
        // The Skill and Item pages show a skill or equip slot tied to the current hero, so they
        // fall back to Info before the hero changes.
        if (m_CurrentPageIndex == (int)SubPageType.Skill || m_CurrentPageIndex == (int)SubPageType.Item)
            ChangeSubPage(-1, (int)SubPageType.Info, 0);

        SetItem(m_HeroList.GetItem(m_HeroIndex) as HeroListItem);
    }

    protected override void CloseTab()
    {
        base.CloseTab();

        m_HeroMainHandler.Close();
        m_HeroMainHandler.gameObject.SetActive(false);
    }

    protected override void ShowSubPage()
    {
        m_SubPageBackgroundObject.SetActive(true);

        if (m_TabButtonGroup != null)
        {
            m_TabButtonGroup.Init(OnClickBtn_Tab);
            m_TabButtonGroup.UpdateSelectTabButtonUI(m_CurrentTabIndex);
        }

        for (int i = 0; i < m_SubPageHandlers.Length; ++i)
        {
            // Null entries are sub pages not made yet and are skipped; only Base and the current
            // page stay active.
            if (m_SubPageHandlers[i])
                m_SubPageHandlers[i].gameObject.SetActive(i == (int)SubPageType.Base || i == m_CurrentPageIndex);
        }

        UpdateSubPage();
    }

    protected override void UpdateSubPage()
    {
        base.UpdateSubPage();

        // Base is refreshed alongside the current page because it is always shown with it.
        m_SubPageHandlers[(int)SubPageType.Base].SetData(m_SelectedItem);
    }

    protected override void UpdateSubPageData()
    {
        base.UpdateSubPageData();

        m_SubPageHandlers[(int)SubPageType.Base].SetData(m_SelectedItem);
    }

    protected override void MakeSubPage(int index)
    {
        base.MakeSubPage(index);

        // Each new page gets its index and close callback. Level and Skill report back through
        // DoLevelUpResult and Item through DoEquipItem.
        m_SubPageHandlers[index].SetSubPageType(index);
        m_SubPageHandlers[index].SetOnClickCloseBtnAction(CloseSubPage);

        switch ((SubPageType)index)
        {
            case SubPageType.Level:
            case SubPageType.Skill:
                (m_SubPageHandlers[index] as UIHeroSubPageHandler).SetOnUpdateAction(m_HeroMainHandler.DoLevelUpResult);
                break;

            case SubPageType.Item:
                (m_SubPageHandlers[index] as UIHeroItemSubPageHandler).SetOnUpdateAction(m_HeroMainHandler.DoEquipItem);
                break;
        }
    }

    /// <summary>
    /// Both indices are set before ShowSubPage, which reads them to choose the active pages and the
    /// selected tab.
    /// </summary>
    void SelectSubPage(int tabIndex, int pageIndex, bool isForced)
    {
        m_CurrentTabIndex = tabIndex;
        m_CurrentPageIndex = pageIndex;

        CheckAndActiveSubPage(pageIndex, true);

        ShowSubPage();
    }

    void ChangeSubPage(int tabIndex, int pageIndex, int value)
    {
        m_SubPageValue = value;

        // Leaving the Item page hides the item selection on the main page.
        if (m_CurrentPageIndex == (int)SubPageType.Item && pageIndex != (int)SubPageType.Item)
            m_HeroMainHandler.ShowItemSelect(false);

        SelectSubPage(tabIndex, pageIndex, false);
        switch ((SubPageType)m_CurrentPageIndex)
        {
            case SubPageType.Skill:
                {
                    var dt = Datatable.Inst.dtSkillSet[m_SubPageValue];
                    var id = dt.SkillID;

                    // level stays at its default of 0 when the hero has no entry for this skill.
                    m_HeroData.skill.TryGetValue(id, out var level);

                    (m_SubPageHandlers[m_CurrentPageIndex] as UIHeroSkillSubPageHandler).SetData(dt, level, m_HeroData);
                }
                break;

            case SubPageType.Item:
                {
                    var itemID = m_HeroData.GetEquipTreeItem(m_SubPageValue);
                    (m_SubPageHandlers[m_CurrentPageIndex] as UIHeroItemSubPageHandler).SetData(itemID, m_SubPageValue);
                    m_HeroMainHandler.ShowItemSelect(true);
                }
                break;
        }
    }

    /// <summary>
    /// Closing Info also closes Base, which hides the background and leaves only the main page;
    /// closing Item or any other page returns to Info.
    /// </summary>
    void CloseSubPage(int pageIndex)
    {
        CloseSubPage();

        switch ((SubPageType)pageIndex)
        {
            case SubPageType.Base:
                m_SubPageBackgroundObject.SetActive(false);
                m_SubPageHandlers[pageIndex].gameObject.SetActive(false);
                break;

            case SubPageType.Info:
                CloseSubPage((int)SubPageType.Base);
                break;

            case SubPageType.Item:
                m_HeroMainHandler.ShowItemSelect(false);
                SelectSubPage(-1, (int)SubPageType.Info, true);
                break;

            default:
                SelectSubPage(-1, (int)SubPageType.Info, true);
                break;
        }
    }

    void MakeHeroList()
    {
        // The list is taken from the pool once and reused on later opens.
        if (m_HeroList != null) return;

        m_HeroList = GameObjectPool.Pop(m_HeroListPrefab, false, m_HeroListParentTransform, false).GetComponent<HeroList>();
        m_HeroList.rectTransformRef.SetAsLastSibling();
    }

    void CheckNotification()
    {
        // Without a selected hero, m_HeroData has not been set yet.
        if (m_SelectedItem == null)
            return;

        m_SubTabNotiObjs[(int)SubTabNotiType.Level].SetActive(m_HeroData.isLevelUpNotification);
        m_SubTabNotiObjs[(int)SubTabNotiType.Evolution].SetActive(m_HeroData.isEvolutionNotification);
    }

    void UpdateMainPage()
    {
        m_HeroMainHandler.SetData(m_SelectedItem);
    }
}
