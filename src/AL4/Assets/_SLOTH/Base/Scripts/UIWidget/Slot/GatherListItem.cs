/*
 * Shows one hero's gathering assignment in a scroll list: its card, its rewards or extract target,
 * a countdown, and a cost to finish it at once. SetData reads the hero from AccountDataStore and
 * fills the card. It then restarts two coroutines that both poll GiantHandler.Inst.serverTime.
 * CheckLeftTime swaps the countdown for the completion text. CheckInstantlyCost keeps
 * m_InstantlyCost current and swaps the instant-complete object for the complete object once the
 * time passes. The click handlers report idHero to whichever delegates the owning list has
 * assigned, and which complete delegate fires depends on the object the cost coroutine left
 * active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class GatherListItem : STScrollRectItem
{
    const float EXTRACT_TARGET_ITEM_SCALE = 0.54f;

    [SerializeField] private STText m_GatherNameText;
    [SerializeField] private STRawImage m_GatherFaceImage;
    [SerializeField] private STImage m_GatherFrameImage;
    [SerializeField] private STImage m_NPCIconImage;
    [SerializeField] private STText m_CostTimeText;
    [SerializeField] private List<RewardItemSlotItem> m_ItemSlotItemList;
    [SerializeField] private RewardItemSlotItem m_ExtractTargetItem;
    [SerializeField] private UICostLinker m_GainXPItem;

    [SerializeField] private STText m_TextComplete;
    [SerializeField] private TimeTextLinker m_TimeTextLinker;
    [SerializeField] private STImage m_CompleteIconImage;
    [SerializeField] private STButton m_TotalCompleteButton;
    [SerializeField] private GameObject m_CompleteObject;
    [SerializeField] private GameObject m_InstantlyCompleteObject;
    [SerializeField] private UICostLinker m_InstantlyCompleteCostLinker;
    [SerializeField] private SpriteSet m_ImageSpriteSet;
    [SerializeField] private SpriteSet m_NPCSpriteSet;
    [SerializeField] private GameObject m_RewardInfoObject;
    [SerializeField] private GameObject m_ExtractInfoObject;
    [SerializeField] private GameCharListItem m_CharListItem;
    /// <summary>
    /// Owner-assigned callbacks that receive idHero and this item; a null delegate makes the
    /// matching click do nothing.
    /// </summary>
    [HideInInspector] public Action<int, GatherListItem> clickCompleteButtonDelegate = null;
    [HideInInspector] public System.Action<int, GatherListItem> clickInstantlyCompleteButtonDelegate = null;
    [HideInInspector] public System.Action<int, GatherListItem> clickCancelButtonDelegate = null;
    [HideInInspector] public Action<int, GatherListItem> clickExtractInfoButtonDelegate = null;

    [HideInInspector] public int category;
    [HideInInspector] public int idAssign;
    [HideInInspector] public int idHero;
    /// <summary>
    /// Kept current by CheckInstantlyCost while the assignment is running, and reset to 0 once it
    /// has ended.
    /// </summary>
    private int m_InstantlyCost = 0;
    /// <summary>
    /// Copied from the assignment in SetData; 0 means no completion time, which the two properties
    /// below treat as not complete with no time remaining.
    /// </summary>
    private long m_CompleteTime = 0;
    private List<int> m_RewardIDs = new List<int>();
    private IEnumerator m_CheckLeftTimeEnumerator;
    private IEnumerator m_CheckInstantlyCostEnumerator;

    public bool isComplete => m_CompleteTime == 0 ? false : m_CompleteTime <= GiantHandler.Inst.serverTime;
    /// <summary>
    /// Clamped at 0, so a past completion time also gives 0; with m_CompleteTime 5000 and
    /// serverTime 3000 it gives 2000.
    /// </summary>
    public long remainTime => m_CompleteTime == 0 ? 0 : m_CompleteTime - GiantHandler.Inst.serverTime > 0 ? m_CompleteTime - GiantHandler.Inst.serverTime : 0;
    public int instantlyCost => m_InstantlyCost;

    /// <summary>
    /// Returns false when the hero is unknown, in which case nothing on the item changes. Otherwise
    /// it returns true only while the completion time is still ahead of server time, so a finished
    /// assignment also returns false after being drawn.
    /// </summary>
    public bool SetData(int idHero, int index)
    {
        if(AccountDataStore.instance.heroes.ContainsKey(idHero) == false)
        {
            return false;
        }

        this.idHero = idHero;
        // Must run before SetGatherCardData, which re-shows only the reward slots it fills.
        Init();

        GiantHeroData hero = AccountDataStore.instance.heroes[idHero];
        GiantHeroAssignData assign = hero.assign;
        category = assign.category;
        m_CompleteTime = assign.completeTime;

        SetGatherCardData(assign);

        idAssign = assign.idAssign;
        m_GatherNameText.text = assign.name;
        
        // The XP badge is hidden when the assignment gives no XP, and its text is set only when
        // shown.
        m_GainXPItem.gameObject.SetActive(assign.gatherGainXP != 0);
        if (assign.gatherGainXP != 0)
        {
            m_GainXPItem.SetText(assign.gatherGainXP.ToString());
        }

        m_CharListItem.SetHeroData(hero);

        // Any countdowns from a previous SetData on this reused item are stopped before new ones
        // start, so two loops never write the same labels.
        if (m_CheckLeftTimeEnumerator != null)
        {
            StopItemCoroutine(m_CheckLeftTimeEnumerator);
        }
        if(m_CheckInstantlyCostEnumerator != null)
        {
            StopItemCoroutine(m_CheckInstantlyCostEnumerator);
        }
        m_CheckLeftTimeEnumerator = StartItemCoroutine(CheckLeftTime(assign.completeTime));
        m_CheckInstantlyCostEnumerator = StartItemCoroutine(CheckInstantlyCost(assign.completeTime));

        // The marker is offset by the item's list position; index 2 gives GATHER_TICKET_ALT_FIRST
        // + 2.
        m_TotalCompleteButton.SetMarker((int)OBJ_MARKER.GATHER_TICKET_ALT_FIRST + index);

        return assign.completeTime > GiantHandler.Inst.serverTime;
    }

    public void SetCompleteIconActive(bool isActive)
    {
        m_CompleteIconImage.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Resets the item for reuse: running coroutines stop, and every reward slot is scaled to 0.45
    /// and hidden.
    /// </summary>
    private void Init()
    {
        this.StopAllCoroutines();

        for(int i = 0; i < m_ItemSlotItemList.Count; i++)
        {
            m_ItemSlotItemList[i].rectTransformRef.SetLocalScaleXY(0.45f);
            m_ItemSlotItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A non-zero grade picks a graded frame, with grade 1 mapping to NPC_Card_Frame_1 and grade 3
    /// to NPC_Card_Frame_1 + 2. Grade 0 shows the NPC icon and the NPC frame instead.
    /// </summary>
    private void SetGatherCardData(GiantHeroAssignData data)
    {
        AssetBundleManager.Inst.SetFaceTexture(data.faceImage, m_GatherFaceImage, ImageFillOrigin.Top);
        
        if(data.grade != 0)
        {
            m_NPCIconImage.gameObject.SetActive(false);
            m_GatherFrameImage.sprite = m_ImageSpriteSet.GetSprite((SpriteType)((int)SpriteType.NPC_Card_Frame_1 + (data.grade - 1)));
        }
        else
        {
            m_NPCIconImage.gameObject.SetActive(true);
            m_GatherFrameImage.sprite = m_NPCSpriteSet.GetSprite(SpriteType.NPC_Card_Frame);
        }

        m_CostTimeText.text = Giant.Util.GetFormattedTime(data.gatherCostTime, 35);

        m_RewardIDs.Clear();
        // Category 4 shows the extract panel with a single target item; any other category shows
        // the reward slots.
        bool isExtract = data.category == 4;
        m_ExtractInfoObject.SetActive(isExtract);
        m_RewardInfoObject.SetActive(!isExtract);
        if (isExtract)
        {
            // If the extract table has no row for this assignment, the target item keeps whatever
            // it showed before.
            if(Datatable.Inst.dtCraftExtract.ContainsKey(data.idAssign) == false)
            {
                return;
            }
            
            m_ExtractTargetItem.SetItem(Datatable.Inst.dtCraftExtract[data.idAssign].SourceItemID, data.count);
        }
        else
        {
            List<GiantRewardData> rewards = data.rewards;
            if (rewards == null)
            {
                return;
            }

            // Shows at most as many rewards as there are slots; with 4 slots and 6 rewards only
            // the first 4 appear.
            for (int i = 0, count = Mathf.Min(m_ItemSlotItemList.Count, rewards.Count); i < count; i++)
            {
                m_ItemSlotItemList[i].gameObject.SetActive(true);
                if (rewards[i].type == "item")
                {
                    m_ItemSlotItemList[i].SetItem(rewards[i].id, rewards[i].value);
                }
                else if (rewards[i].type == "inscription")
                {
                    m_ItemSlotItemList[i].SetInscription(rewards[i].id);
                }
            }
        }
    }

    /// <summary>
    /// Loops until server time reaches endMillis, re-reading server time after each wait. The
    /// difference is scaled by 0.001 and truncated, so 90500 becomes 90. The linker reports how
    /// long to wait before the next redraw.
    /// </summary>
    private IEnumerator CheckLeftTime(long endMillis)
    {
        long serverTime = GiantHandler.Inst.serverTime;

        m_TextComplete.gameObject.SetActive(false);
        m_TimeTextLinker.gameObject.SetActive(true);

        // If the end time has already passed, the loop never runs and the completion text shows at
        // once.
        while (endMillis > serverTime)
        {
            float left = 0f;
            int totalTime = (int)((endMillis - serverTime) * 0.001f);
            m_TimeTextLinker.SetTime(totalTime, out left);

            yield return new WaitForSecondsRealtime(left);
            
            serverTime = GiantHandler.Inst.serverTime;
        }

        m_TextComplete.gameObject.SetActive(true);
        m_TimeTextLinker.gameObject.SetActive(false);
    }

    /// <summary>
    /// While time remains, the cost is recomputed from the hero's instantCostFactor and the current
    /// server time, and it waits the interval the utility returns. Afterwards the cost drops to 0
    /// and the plain complete object replaces the instant-complete one.
    /// </summary>
    private IEnumerator CheckInstantlyCost(long endMillis)
    {
        long serverTime = GiantHandler.Inst.serverTime;

        // This value holds only until the first pass of the loop below overwrites it; if the end
        // time has already passed, the loop is skipped and the value becomes 0.
        m_InstantlyCost = 99999999;

        m_InstantlyCompleteObject.SetActive(true);
        m_CompleteObject.SetActive(false);

        while (endMillis > serverTime)
        {
            float interval = 0f;

            GiantHeroData hero = AccountDataStore.instance.heroes[idHero];
            m_InstantlyCost = Giant.Util.GetCompleteCost(serverTime, endMillis, hero.assign.instantCostFactor, out interval);

            m_InstantlyCompleteCostLinker.SetText(m_InstantlyCost.ToString());

            yield return new WaitForSecondsRealtime(interval);

            serverTime = GiantHandler.Inst.serverTime;
        }

        m_InstantlyCost = 0;

        m_InstantlyCompleteObject.SetActive(false);
        m_CompleteObject.SetActive(true);
    }

    /// <summary>
    /// The complete path is checked first, so the instant-complete delegate fires only while that
    /// object is the active one.
    /// </summary>
    public void OnClickCompleteButton()
    {
        if (m_CompleteObject.activeSelf && clickCompleteButtonDelegate != null)
        {
            clickCompleteButtonDelegate(idHero, this);
        }
        else if(m_InstantlyCompleteObject.activeSelf && clickInstantlyCompleteButtonDelegate != null)
        {
            clickInstantlyCompleteButtonDelegate(idHero, this);
        }
    }

    public void OnClickCancelButton()
    {
        if (clickCancelButtonDelegate != null)
        {
            clickCancelButtonDelegate(idHero, this);
        }
    }

    public void OnClickExtractInfoButton()
    {
        if (clickExtractInfoButtonDelegate != null)
        {
            clickExtractInfoButtonDelegate(idHero, this);
        }
    }
}
