/*
 * Builds a grid of exploration cards for one area, using the area's episode data from
 * AccountDataStore, and attaches pooled visual effects to those cards. Show first clears the
 * previous cards. It then reads the area's data in key order, trims it to the grid capacity, turns
 * on the needed row containers and pops one pooled prefab per category. Finally it reveals the
 * cards with a stagger and registers the caller's completion callback on a Synchronizer. Each kind
 * of effect is kept in its own list (show, loop, ex-fever start, ex-fever loop) so that Clear and
 * Hide can release it. The ex-fever path groups extra cards by category and grade and needs at
 * least three matching cards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using STExtensions;
using STDOTweenExtensions;

public class ExplorationCardsItem : MonoBehaviour
{
    [SerializeField] private GameObject m_ExplorationFeverCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationItemCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationPVPCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationStageCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationTreasureBoxCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationGatherCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationNPCCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationGroupCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationWorldBossCardPrefab = null;
    [SerializeField] private GameObject m_ExplorationGuildTargetCardPrefab = null;

    [SerializeField] private RectTransform m_EffectTopParentTransform = null;
    [SerializeField] private RectTransform m_EffectBottomParentTransform = null;

    [SerializeField] private STEffectGenerator m_MainQuestTargetEffectGenerator = null;
    [SerializeField] private STEffectGenerator m_ExtraBossTargetEffectGenerator = null;
    [SerializeField] private STEffectGenerator m_WorldBossTargetEffectGenerator = null;

    [SerializeField] private STAnimationItem m_ExFeverStartAnimationPrefab = null;
    [SerializeField] private GameObject m_ExFeverLoopAnimationPrefab = null;

    [SerializeField] private GameObject m_TargetCardShowEffectPrefab = null;
    [SerializeField] private GameObject m_TargetCardLoopEffectPrefab = null;

    [SerializeField] private GameObject m_ExtraBossCardShowEffectPrefab = null;
    [SerializeField] private GameObject m_ExtraBossCardLoopEffectPrefab = null;

    [SerializeField] private GameObject m_WorldBossCardShowEffectPrefab = null;
    [SerializeField] private GameObject m_WorldBossCardLoopEffectPrefab = null;

    [SerializeField] private GameObject m_TreasureBoxShowEffectPrefab = null;

    /// <summary>
    /// Card i is parented to row i / columns, and SetExplorationCardItems activates only the first
    /// row-count entries. This list must hold at least as many rows as the largest y in
    /// m_GridCountList.
    /// </summary>
    [SerializeField] private List<RectTransform> m_LayoutGroupList = null; //index = row
    /// <summary>
    /// Looked up by card count minus one, so its length is the most cards that can appear. For
    /// example, 5 cards read entry 4, whose x and y give the column and row counts for that layout.
    /// </summary>
    [SerializeField] private List<IntVector2> m_GridCountList = null; //index = areaCount  x = Column Count , y = Row Count

    private RectTransform m_RectTransformRef = null;
    public RectTransform rectTrasnformRef
    {
        get
        {
            return m_RectTransformRef;
        }
    }

    private List<GiantEPData> m_ExplorationDatas = new List<GiantEPData>();
    private List<ExplorationCardItem> m_ExplorationCardItemList = new List<ExplorationCardItem>();
    public List<ExplorationCardItem> explorationCardItems
    {
        get
        {
            return m_ExplorationCardItemList;
        }
    }

    /// <summary>
    /// Every card must be cleared. An empty card list also yields true.
    /// </summary>
    public bool isAllClear
    {
        get
        {
            for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
            {
                if (!m_ExplorationCardItemList[i].isClear)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Same test as isAllClear, except that uncleared fever cards are ignored.
    /// </summary>
    public bool isAllClearWithoutFever
    {
        get
        {
            for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
            {
                if (!m_ExplorationCardItemList[i].isClear && !(m_ExplorationCardItemList[i] is ExplorationFeverCardItem ))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Counts a main quest target even if it is already cleared, unlike HasExtraBossTargetCard.
    /// </summary>
    public bool HasMainQuestCard
    {
        get
        {
            for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
            {
                if (m_ExplorationCardItemList[i].isMainQuestTarget)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Only an extra boss target that is not yet cleared makes this true.
    /// </summary>
    public bool HasExtraBossTargetCard
    {
        get
        {
            for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
            {
                if (m_ExplorationCardItemList[i].isExtraBossTarget && !m_ExplorationCardItemList[i].isClear)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private int m_IDSearch = 0;

    /// <summary>
    /// ShowExplorationCard raises its count once per card, and each card's show callback lowers it
    /// again.
    /// </summary>
    private Synchronizer m_ShowCardSynchronizer = new Synchronizer();
    /// <summary>
    /// Set only when Show found data. On an empty area the callback runs at once and this field is
    /// left unchanged.
    /// </summary>
    private System.Action m_CompleteShowAnimationDelegate = null;

    /// <summary>
    /// Per-index stagger for the reveal: card 3 starts after 3 * 0.15 = 0.45 seconds.
    /// </summary>
    private static float ShowCardDelayTime = 0.15f;

    /// <summary>
    /// The cached RectTransform is used by Clear (DOKill), by the layout rebuild and as the tween
    /// target for delayed effects, so Show depends on Awake having run.
    /// </summary>
    private void Awake()
    {
        m_RectTransformRef = transform as RectTransform;
    }

    /// <summary>
    /// idSearch selects the area. isAnimation controls the staggered reveal, the one-shot show
    /// effects and the delay on loop effects. completeShowAnimation runs either immediately, when
    /// the area is empty, or once the Synchronizer's wait event fires.
    /// </summary>
    public void Show(int idSearch, bool isAnimation, System.Action completeShowAnimation)
    {
        m_IDSearch = idSearch;

        // Clearing first returns the previous cards and effects to the pool. It also kills pending
        // delayed effect calls, so effects from an earlier Show cannot appear over the new cards.
        Clear();
        MakeExplorationDatas(m_IDSearch, ref m_ExplorationDatas);
        if (m_ExplorationDatas.Count <= 0)
        {
            if (completeShowAnimation != null)
            {
                completeShowAnimation();
            }
            return;
        }

        m_CompleteShowAnimationDelegate = completeShowAnimation;
        SetExplorationCardItems(m_ExplorationDatas);
        ShowExplorationCard(m_ExplorationCardItemList, isAnimation);
    }

    /// <summary>
    /// Stops card effects and releases show and ex-fever effects. Cards, loop effects and target
    /// generators stay in place until the next Clear.
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < m_ExplorationCardItemList.Count; ++i)
        {
            m_ExplorationCardItemList[i].StopEffect();
        }

        ClearShowEffect();
        ClearExFeverStartEffect();
        ClearExFeverLoopEffect();
    }

    public void Refresh()
    {
        for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
        {
            m_ExplorationCardItemList[i].Refresh();
        }
    }

    /// <summary>
    /// Each target kind has a single effect generator, so only the first uncleared card of that
    /// kind gets it. Once a flag turns true, later cards no longer move that generator.
    /// </summary>
    public void ShowTargetAnimation(bool isAnimation)
    {
        bool isEnableMainQuestTargetEffectGenerator = false;
        bool isEnableExtraBossTargetEffectGenerator = false;
        bool isEnableWorldBossTargetEffectGenerator = false;

        for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
        {
            if (!isEnableMainQuestTargetEffectGenerator)
            {
                isEnableMainQuestTargetEffectGenerator = ShowMainQuestTargetAnimation(m_ExplorationCardItemList[i], isAnimation);
            }
            if (!isEnableExtraBossTargetEffectGenerator)
            {
                isEnableExtraBossTargetEffectGenerator = ShowExtraBossAnimation(m_ExplorationCardItemList[i], isAnimation);
            }
            if (!isEnableWorldBossTargetEffectGenerator)
            {
                isEnableWorldBossTargetEffectGenerator = ShowWorldBossTargetAnimation(m_ExplorationCardItemList[i], isAnimation);
            }
        }
    }

    /// <summary>
    /// Returns the first uncleared fever card in list order, or null if every fever card is cleared
    /// or there is none.
    /// </summary>
    public ExplorationCardItem GetRemainFeverCard()
    {
        for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
        {
            if (m_ExplorationCardItemList[i] is ExplorationFeverCardItem && !m_ExplorationCardItemList[i].isClear)
            {
                return m_ExplorationCardItemList[i];
            }
        }
        return null;
    }

    private void Clear()
    {
        for (int i = 0; i < m_LayoutGroupList.Count; i++)
        {
            m_LayoutGroupList[i].gameObject.SetActive(false);
        }

        // Each card is hidden before being pushed back to the pool. The list is emptied afterwards
        // so no pooled object stays referenced.
        for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
        {
            m_ExplorationCardItemList[i].Hide();
            GameObjectPool.Push(m_ExplorationCardItemList[i].gameObject);
        }
        m_ExplorationCardItemList.Clear();

        ClearTarget();

        ClearShowEffect();
        ClearLoopEffect();

        ClearExFeverStartEffect();
        ClearExFeverLoopEffect();

        // The delayed effect calls in ShowCardStartEffect and ShowCardLoopEffect are tweens on
        // this same transform, so killing them here drops any that have not fired yet.
        m_RectTransformRef.DOKill();
    }

    private void ClearTarget()
    {
        m_MainQuestTargetEffectGenerator.Stop();
        m_ExtraBossTargetEffectGenerator.Stop();
        m_WorldBossTargetEffectGenerator.Stop();
    }

    List<STAnimationItem> m_ExFeverStartEffectList = new List<STAnimationItem>();
    /// <summary>
    /// Start animations come from Giant.Util.MakeItem rather than the pool, so they are only
    /// deactivated here, not pushed.
    /// </summary>
    private void ClearExFeverStartEffect()
    {
        for( int i = 0; i < m_ExFeverStartEffectList.Count; ++i)
        {
            m_ExFeverStartEffectList[i].gameObject.SetActive(false);
        }
        m_ExFeverStartEffectList.Clear();
    }
    List<GameObject> m_ExFeverLoopEffectList = new List<GameObject>();
    /// <summary>
    /// Public so that callers can remove the ex-fever loop markers on their own. Hide also calls
    /// it.
    /// </summary>
    public void ClearExFeverLoopEffect()
    {
        for (int i = 0; i < m_ExFeverLoopEffectList.Count; ++i)
        {
            GameObjectPool.Push(m_ExFeverLoopEffectList[i]);
        }
        m_ExFeverLoopEffectList.Clear();
    }

    List<GameObject> m_ShowEffectList = new List<GameObject>();
    private void ClearShowEffect()
    {
        for (int i = 0; i < m_ShowEffectList.Count; ++i)
        {
            GameObjectPool.Push(m_ShowEffectList[i]);
        }
        m_ShowEffectList.Clear();
    }

    List<GameObject> m_LoopEffectList = new List<GameObject>();
    private void ClearLoopEffect()
    {
        for (int i = 0; i < m_LoopEffectList.Count; ++i)
        {
            GameObjectPool.Push(m_LoopEffectList[i]);
        }
        m_LoopEffectList.Clear();
    }

    /// <summary>
    /// Fills explorationDatas with the area's entries for keys 0 through Count-1 in ascending
    /// order. The list is left empty when the area is unknown or has no entries.
    /// </summary>
    private void MakeExplorationDatas(int idSearch, ref List<GiantEPData> explorationDatas)
    {
        explorationDatas.Clear();
        if (!AccountDataStore.instance.areas.ContainsKey(idSearch))
        {
            return;
        }
        if (AccountDataStore.instance.areas[idSearch].eps.Count <= 0)
        {
            return;
        }

        Dictionary<int, GiantEPData> epDatas = AccountDataStore.instance.areas[idSearch].eps;
        // Only integer keys below the dictionary's count are read. With keys {0, 1, 2}, all three
        // are added in that order.
        for (int i = 0; i < epDatas.Count; i++)
        {
            if (epDatas.ContainsKey(i))
            {
                explorationDatas.Add(epDatas[i]);
            }
        }
    }

    /// <summary>
    /// Expects a non-empty list, which Show guarantees, because the grid lookup below uses Count -
    /// 1.
    /// </summary>
    private void SetExplorationCardItems(List<GiantEPData> explorationDatas)
    {
        //set to the count
        if (explorationDatas.Count > m_GridCountList.Count)
        {
            // Drops entries past the grid capacity. For example, 8 entries with 6 grid layouts
            // removes indices 6 and 7, leaving 6 cards.
            explorationDatas.RemoveRange(m_GridCountList.Count, explorationDatas.Count - m_GridCountList.Count);
        }

        // The layout depends on the trimmed count: with 4 entries, m_GridCountList[3] supplies the
        // column and row counts.
        int LayoutColum = m_GridCountList[explorationDatas.Count - 1].x;
        int LayoutRow = m_GridCountList[explorationDatas.Count - 1].y;
        //set to the layout
        for (int i = 0; i < LayoutRow; i++)
        {
            m_LayoutGroupList[i].gameObject.SetActive(true);
        }

        //make item
        for (int i = 0; i < explorationDatas.Count; i++)
        {
            GiantEPData explorationData = explorationDatas[i];
            // Integer division picks the row. With 3 columns, cards 0-2 go to row 0 and card 4
            // goes to row 1.
            Transform parent = m_LayoutGroupList[(i / LayoutColum)];

            ExplorationCardItem explorationCardItem = null;
            switch ((EP_CATEGORY)explorationData.category)
            {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                explorationCardItem = GetExplorationCardItem(m_ExplorationStageCardPrefab, parent);
                break;
            case EP_CATEGORY.GOLD:
            case EP_CATEGORY.TREASURE_SINGLE:
                    explorationCardItem = GetExplorationCardItem(m_ExplorationItemCardPrefab, parent);
                break;
            case EP_CATEGORY.TREASURE_NORMAL:
                    explorationCardItem = GetExplorationCardItem(m_ExplorationTreasureBoxCardPrefab, parent);
                break;
            case EP_CATEGORY.FEVER:
                explorationCardItem = GetExplorationCardItem(m_ExplorationFeverCardPrefab, parent);
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_HERO_BATTLE:
                explorationCardItem = GetExplorationCardItem(m_ExplorationPVPCardPrefab, parent);
                break;
            case EP_CATEGORY.GUILD_TARGET:
                explorationCardItem = GetExplorationCardItem(m_ExplorationGuildTargetCardPrefab, parent);
                break;
            case EP_CATEGORY.GATHER_HERB:
            case EP_CATEGORY.GATHER_VEIN:
            case EP_CATEGORY.GATHER_TREE:
                explorationCardItem = GetExplorationCardItem(m_ExplorationGatherCardPrefab, parent);
                break;
            case EP_CATEGORY.NPC:
                explorationCardItem = GetExplorationCardItem(m_ExplorationNPCCardPrefab, parent);
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                explorationCardItem = GetExplorationCardItem(m_ExplorationGroupCardPrefab, parent);
                break;
            case EP_CATEGORY.STAGE_WORLDBOSS:
                    explorationCardItem = GetExplorationCardItem(m_ExplorationWorldBossCardPrefab, parent);
                break;
            // A category not listed above produces no card. The continue below then skips it, so
            // the card list can be shorter than the data.
            default:
                break;
            }

            if (explorationCardItem == null)
            {
                continue;
            }

            explorationCardItem.SetData(explorationData);
            // Cards start hidden. ShowExplorationCard later reveals them with per-index delays.
            explorationCardItem.Hide();
            m_ExplorationCardItemList.Add(explorationCardItem);
        }

        // Rebuilding the layout now fixes card positions, which later effect placement reads
        // through rectTransformRef.position.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformRef);
    }

    /// <summary>
    /// Pops a pooled card under the given row, wires its click to this grid and makes sure it has a
    /// LayoutElement sized from the card's own size.
    /// </summary>
    private ExplorationCardItem GetExplorationCardItem(GameObject itemPrefab, Transform parentTransform)
    {
        GameObject explorationCardObject = GameObjectPool.Pop(itemPrefab, parent : parentTransform);
        ExplorationCardItem item = explorationCardObject.GetComponent<ExplorationCardItem>();
        // Moving the card to last sibling keeps the on-screen order the same as the data order,
        // even when a pooled object returns with an older sibling index.
        item.rectTransformRef.SetAsLastSibling();

        #region minwidth, minheight
        item.SetOnClickDelegate(ClickExplorationCardItem);
        // The LayoutElement is added only on first use of a pooled object. Later reuse keeps the
        // minimum size taken from the card's sizeDelta at that time.
        if (explorationCardObject.GetComponent<LayoutElement>() == null)
        {
            LayoutElement layoutElement = explorationCardObject.AddComponent<LayoutElement>();
            layoutElement.minWidth = item.rectTransformRef.sizeDelta.x;
            layoutElement.minHeight = item.rectTransformRef.sizeDelta.y;
        }
        #endregion

        return item;
    }

    /// <summary>
    /// True when at least three extra cards share one qualifying category and grade, as found by
    /// GetExFeverList.
    /// </summary>
    public bool IsExFever()
    {
        return GetExFeverList().Count >= 3;
    }

    /// <summary>
    /// The first pass counts extra cards of the PVP base, PVP hero and group battle categories per
    /// category and grade. The last pair whose count reaches 3 during the scan is remembered. The
    /// second pass collects every extra card matching that pair. For example, three extra
    /// PVP_HERO_BATTLE cards of grade 2 set the pair on the third card, and the result holds those
    /// three. If no pair reaches 3, category stays ENDINDEX and grade stays 0.
    /// </summary>
    private List<ExplorationCardItem> GetExFeverList()
    {
        List<ExplorationCardItem> list = new List<ExplorationCardItem>();

        Dictionary<EP_CATEGORY, Dictionary<int, int>> dic = new Dictionary<EP_CATEGORY, Dictionary<int, int>>();

        EP_CATEGORY category = EP_CATEGORY.ENDINDEX;
        int grade = 0;
        for (int i = 0; i < m_ExplorationCardItemList.Count; ++i)
        {
            GiantEPData epData = m_ExplorationCardItemList[i].epData;

            if (m_ExplorationCardItemList[i].epData.isExtra == false)
            {
                continue;
            }

            switch ((EP_CATEGORY)epData.category)
            {
                case EP_CATEGORY.PVP_BASE_BATTLE:
                case EP_CATEGORY.PVP_HERO_BATTLE:
                case EP_CATEGORY.GROUP_BATTLE:
                    {
                        if (false == dic.ContainsKey((EP_CATEGORY)epData.category))
                        {
                            // First card seen for a category creates its inner map with that grade
                            // counted once.
                            dic.Add((EP_CATEGORY)epData.category, new Dictionary<int, int>() { { epData.grade, 1 } });
                            continue;
                        }

                        var categoryValue = dic[(EP_CATEGORY)epData.category];

                        if (true == categoryValue.ContainsKey(epData.grade))
                        {
                            categoryValue[epData.grade]++;
                            if (categoryValue[epData.grade] >= 3)
                            {
                                category = (EP_CATEGORY)epData.category;
                                grade = epData.grade;
                            }
                            continue;
                        }
                        
                        // A new grade inside an already-seen category starts at 1.
                        categoryValue[epData.grade] = 1;
                    }
                    break;
            }
        }

        for (int i = 0; i < m_ExplorationCardItemList.Count; i++)
        {
            GiantEPData epData = m_ExplorationCardItemList[i].epData;
            if (m_ExplorationCardItemList[i].epData.isExtra == false)
            {
                continue;
            }

            if (m_ExplorationCardItemList[i].epData.category == (int)category && m_ExplorationCardItemList[i].epData.grade == grade)
            {
                list.Add(m_ExplorationCardItemList[i]);
            }
        }

        return list;
    }

    /// <summary>
    /// Places one pooled loop animation at each ex-fever card's position under the bottom effect
    /// parent. The animations are tracked so ClearExFeverLoopEffect can pool them again.
    /// </summary>
    public void ShowExFeverLoopEffect()
    {
        List<ExplorationCardItem> feverCards = GetExFeverList();
        for (int i = 0; i < feverCards.Count; ++i)
        {
            if (feverCards[i].epData.isExtra == true)
            {
                GameObject exFeverLoopAnimation = GameObjectPool.Pop(m_ExFeverLoopAnimationPrefab, parent: m_EffectBottomParentTransform);
                m_ExFeverLoopEffectList.Add(exFeverLoopAnimation);
                exFeverLoopAnimation.transform.SetPositionXY(feverCards[i].rectTransformRef.position);
                // Deactivating and reactivating puts the pooled object through disable and enable
                // again, even if it came out of the pool already active.
                exFeverLoopAnimation.gameObject.SetActive(false);
                exFeverLoopAnimation.gameObject.SetActive(true);
            }
        }
    }

    enum WaitState
    {
        Wait,
        Complete
    }
    WaitState m_ExFeverEffectState;
    /// <summary>
    /// Coroutine that spawns one start animation per ex-fever card and yields each frame until the
    /// first animation reports completion. It then calls Hide, which also deactivates these
    /// animations and releases the loop effects.
    /// </summary>
    public IEnumerator ShowExFeverStartEffect()
    {
        List<ExplorationCardItem> feverCards = GetExFeverList();
        m_ExFeverEffectState = WaitState.Wait;

        int offsetForCompleteCallback = 0;
        for (int i = 0; i < feverCards.Count; ++i)
        {
            if (feverCards[i].epData.isExtra == true)
            {
                STAnimationItem animationItem = Giant.Util.MakeItem<STAnimationItem>(m_ExFeverStartAnimationPrefab, m_EffectBottomParentTransform);
                animationItem.transform.SetPositionXY(feverCards[i].rectTransformRef.position);

                m_ExFeverStartEffectList.Add(animationItem);
                // Post-increment means that only the first spawned animation gets the completion
                // action, so the wait ends when that one finishes.
                if(offsetForCompleteCallback++ == 0)
                {
                    animationItem.SetOnCompleteAction((item) => { m_ExFeverEffectState = WaitState.Complete; });
                }
            }
        }

        while (m_ExFeverEffectState != WaitState.Complete)
        {
            yield return null;
        }

        Hide();
    }

    /// <summary>
    /// Reveals cards with a delay of index times ShowCardDelayTime, starts the matching target,
    /// boss and treasure effects with the same delay, and then registers OnCompleteShowAnimation as
    /// the Synchronizer's wait event.
    /// </summary>
    private void ShowExplorationCard(List<ExplorationCardItem> explorationCardItemList, bool isAnimation)
    {
        m_ShowCardSynchronizer.Init();

        for (int i = 0; i < explorationCardItemList.Count; i++)
        {
            float delay = i * ShowCardDelayTime;
            m_ShowCardSynchronizer.IncreaseCount();
            // Each card lowers the Synchronizer count through its completion callback. The count
            // is raised first so the card cannot finish before it is counted.
            explorationCardItemList[i].Show(isAnimation, delay, m_ShowCardSynchronizer.DecreaseCount);
            //불러오는 에니메이션 
            if (!explorationCardItemList[i].isClear)
            {
                if (explorationCardItemList[i].isMainQuestTarget)
                {
                    ShowTargetCardShowEffect(explorationCardItemList[i], isAnimation, delay);
                    ShowTargetCardLoopEffect(explorationCardItemList[i], isAnimation, delay);
                }
                if (explorationCardItemList[i].isExtraBossTarget)
                {
                    ShowExtraBossCardShowEffect(explorationCardItemList[i], isAnimation, delay);
                    ShowExtraBossCardLoopEffect(explorationCardItemList[i], isAnimation, delay);
                }
                // explorationCardItems returns the member card list, which Show passes in as
                // explorationCardItemList.
                if (explorationCardItems[i].isWorldBossTarget)
                {
                    ShowWorldBossCardShowEffect(explorationCardItemList[i], isAnimation, delay);
                    ShowWorldBossCardLoopEffect( explorationCardItemList[i], isAnimation, delay );
                }
            }

            // Treasure boxes get their show effect whether or not they are cleared, unlike the
            // target effects above.
            if (explorationCardItems[i].epData.category == (int)EP_CATEGORY.TREASURE_NORMAL)
            {
                ShowTreasureBoxShowEffect(explorationCardItemList[i], isAnimation, delay);
            }
        }
        // The wait event is added only after every card has raised the count.
        m_ShowCardSynchronizer.AddWaitEvent(OnCompleteShowAnimation);
    }

    private void OnCompleteShowAnimation()
    {
        if (m_CompleteShowAnimationDelegate != null)
        {
            m_CompleteShowAnimationDelegate();
        }
    }

    /// <summary>
    /// Every card's click goes through ClickExplorationCardItem, which forwards it here when a
    /// handler is set.
    /// </summary>
    public System.Action<ExplorationCardItem> clickExplorationCardDelegate = null;
    private void ClickExplorationCardItem( ExplorationCardItem item)
    {
        if( clickExplorationCardDelegate != null)
        {
            clickExplorationCardDelegate(item);
        }
    }

    /// <summary>
    /// Returns true when the main quest generator was placed on this card. The caller uses that to
    /// stop looking. With animation it plays the target sound and Play(); without animation it
    /// calls Play(1f) and plays no sound.
    /// </summary>
    private bool ShowMainQuestTargetAnimation(ExplorationCardItem item, bool isAnimation)
    {
        if (item.isClear)
        {
            return false;
        }
        if (!item.isMainQuestTarget)
        {
            return false;
        }

        m_MainQuestTargetEffectGenerator.transform.SetPositionXY(item.rectTransformRef.position);

        if (isAnimation)
        {
            SoundManager.instance.PlayEffect(SoundEffect.TargetMark);
            m_MainQuestTargetEffectGenerator.Play();
        }
        else
        {
            m_MainQuestTargetEffectGenerator.Play(1f);
        }
        return true;
    }

    /// <summary>
    /// Same steps as ShowMainQuestTargetAnimation, using the extra boss generator and the
    /// isExtraBossTarget check.
    /// </summary>
    private bool ShowExtraBossAnimation(ExplorationCardItem item, bool isAnimation)
    {
        if (item.isClear)
        {
            return false;
        }
        if (!item.isExtraBossTarget)
        {
            return false;
        }

        m_ExtraBossTargetEffectGenerator.transform.SetPositionXY(item.rectTransformRef.position);

        if (isAnimation)
        {
            SoundManager.instance.PlayEffect(SoundEffect.TargetMark);
            m_ExtraBossTargetEffectGenerator.Play();
        }
        else
        {
            m_ExtraBossTargetEffectGenerator.Play(1f);
        }
        return true;
    }

    /// <summary>
    /// Same steps as ShowMainQuestTargetAnimation, using the world boss generator and the
    /// isWorldBossTarget check.
    /// </summary>
    private bool ShowWorldBossTargetAnimation(ExplorationCardItem item, bool isAnimation)
    {
        if (item.isClear)
        {
            return false;
        }
        if (!item.isWorldBossTarget)
        {
            return false;
        }

        m_WorldBossTargetEffectGenerator.transform.SetPositionXY(item.rectTransformRef.position);

        if (isAnimation)
        {
            SoundManager.instance.PlayEffect(SoundEffect.TargetMark);
            m_WorldBossTargetEffectGenerator.Play();
        }
        else
        {
            m_WorldBossTargetEffectGenerator.Play(1f);
        }
        return true;
    }

    private void ShowTargetCardShowEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardStartEffect(item, isAnimation, delay, m_TargetCardShowEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowTargetCardLoopEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardLoopEffect(item, isAnimation, delay, m_TargetCardLoopEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowExtraBossCardShowEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardStartEffect(item, isAnimation, delay, m_ExtraBossCardShowEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowExtraBossCardLoopEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardLoopEffect(item, isAnimation, delay, m_ExtraBossCardLoopEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowWorldBossCardShowEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardStartEffect(item, isAnimation, delay, m_WorldBossCardShowEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowWorldBossCardLoopEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardLoopEffect(item, isAnimation, delay, m_WorldBossCardLoopEffectPrefab, m_EffectBottomParentTransform);
    }

    private void ShowTreasureBoxShowEffect(ExplorationCardItem item, bool isAnimation, float delay)
    {
        ShowCardStartEffect(item, isAnimation, delay, m_TreasureBoxShowEffectPrefab, m_EffectBottomParentTransform);
    }

    /// <summary>
    /// One-shot effects appear only when animating. The delayed pop is a tween on this transform,
    /// so DOKill in Clear cancels it if the grid is rebuilt first.
    /// </summary>
    private void ShowCardStartEffect(ExplorationCardItem item, bool isAnimation, float delay, GameObject effectPrefab, Transform parent)
    {
        if (!isAnimation)
        {
            return;
        }
        
        m_RectTransformRef.DOInvoke(()=>
        {
            GameObject effect = GameObjectPool.Pop(effectPrefab, parent: parent);
            // Tracked in m_ShowEffectList so that Hide and Clear return it to the pool.
            m_ShowEffectList.Add(effect);
            effect.transform.SetPositionXY(item.rectTransformRef.position);
            effect.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
        },delay);
    }

    /// <summary>
    /// Loop effects always appear. Without animation the delay is reset to 0, so they show at once
    /// beside the already visible cards.
    /// </summary>
    private void ShowCardLoopEffect(ExplorationCardItem item, bool isAnimation, float delay, GameObject effectPrefab, Transform parent)
    {
        if (!isAnimation)
        {
            delay = 0;
        }
        m_RectTransformRef.DOInvoke(()=>
        {
            GameObject effect = GameObjectPool.Pop(effectPrefab, parent: parent);
            // Tracked in m_LoopEffectList, which only Clear releases. Hide leaves loop effects in
            // place.
            m_LoopEffectList.Add(effect);
            effect.transform.SetPositionXY(item.rectTransformRef.position);
            effect.gameObject.SetActive(false);
            effect.gameObject.SetActive(true);
        },delay);
    }
}
