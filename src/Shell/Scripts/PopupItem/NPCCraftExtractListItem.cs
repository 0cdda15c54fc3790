/*
 * One craft-extract recipe row, showing the source item with its name colored by tier, the owned
 * count, the duration, the gold price and the required NPC like. SetData also decides two flags
 * from the recipe, the item table and the account's items. Extraction is possible only when at
 * least one source item is owned, and it is unlocked only when the NPC like reaches UnlockLike.
 * Together the flags pick the background and what a tap does. Setters return the row so calls can
 * be chained.
 */
using DG.Tweening;
using UnityEngine;

public class NPCCraftExtractListItem : STScrollRectItem
{
    [SerializeField] private RewardItemSlotItem m_TargetItemSlot;
    [SerializeField] private STText m_NameText;
    [SerializeField] private STText m_CountText;
    [SerializeField] private STText m_RemainTimeText;
    [SerializeField] private STImage m_BGImage;
    [SerializeField] private SpriteSet m_BGSpriteSet;
    [SerializeField] private UICostButtonLinker m_CostLinker;
    [SerializeField] private UICostLinker m_LikeCostLinker;

    [HideInInspector] public int extractId;

    private System.Action<NPCCraftExtractListItem> m_TouchCB;
    private System.Action<int, int> m_ExtractInfoTouchCB;
    private bool m_IsEnableExtract;
    private bool m_IsEnableLike;

    public NPCCraftExtractListItem SetData(int extractId_, int npcLike_)
    {
        extractId = extractId_;

        // For an unknown recipe or source item only extractId is updated; every other field and
        // both flags keep their earlier values.
        if (!Datatable.Inst.dtCraftExtract.ContainsKey(extractId))
            return this;
        
        Datatable.CraftExtract craftExtractData = Datatable.Inst.dtCraftExtract[extractId];
        if (!Datatable.Inst.dtItemBase.ContainsKey(craftExtractData.SourceItemID))
            return this;
        
        Datatable.ItemBase iteminfo;

        iteminfo = Datatable.Inst.dtItemBase[craftExtractData.SourceItemID];
        m_TargetItemSlot.SetItem(Datatable.Inst.dtCraftExtract[extractId].SourceItemID, 1);
        // Tier 1 maps to CommonQualityMith and each higher tier to the next ColorType value.
        m_NameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.CommonQualityMith + iteminfo.Tier - 1);
        m_NameText.text = iteminfo.Name;
        
        m_RemainTimeText.text = Giant.Util.GetFormattedTime(craftExtractData.Time, 0x0000001 | 0x00000002 | 0x0000020);
        m_CostLinker.SetCostTypeAndValue(PlayerDataFieldType.Gold, craftExtractData.Price);
        m_CountText.text = Datatable.Inst.GetUIText(UITextEnum.ITEM_POSSESS, AccountDataStore.instance.GetItemCount(iteminfo.ID));

        // Counts as owned only when the items dictionary has an entry above 0.
        m_IsEnableExtract = AccountDataStore.instance.items.ContainsKey(craftExtractData.SourceItemID) && AccountDataStore.instance.items[craftExtractData.SourceItemID] > 0;
        m_IsEnableLike = npcLike_ >= craftExtractData.UnlockLike;

        // Background 0 needs both conditions; otherwise background 1 is used.
        m_BGImage.sprite = m_IsEnableExtract && m_IsEnableLike ? m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_0) : m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_1);
        m_LikeCostLinker.SetText(craftExtractData.UnlockLike.ToString(), false);
        // The required like value turns red while the NPC like is too low.
        m_LikeCostLinker.SetTextColorType(m_IsEnableLike ? ColorType.Font_White : ColorType.Font_Red);

        return this;
    }

    public NPCCraftExtractListItem SetTouchCB(System.Action<NPCCraftExtractListItem> touchCB_)
    {
        m_TouchCB = touchCB_;
        return this;
    }

    public NPCCraftExtractListItem SetTouchExtractInfoCB(System.Action<int, int> touchCB_)
    {
        m_ExtractInfoTouchCB = touchCB_;
        return this;
    }

    /// <summary>
    /// Passes this recipe's id and the value 1 to the info callback.
    /// </summary>
    public void OnClickExtractInfo()
    {
        m_ExtractInfoTouchCB?.Invoke(extractId, 1);
    }

    public void OnClickThis()
    {
        // The like check comes first, so a row failing both checks shows the like message, not the
        // materials message.
        if (!m_IsEnableLike)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_DISABLE_LIKE);
            return;
        }

        if (!m_IsEnableExtract)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
            return;
        }

        m_TouchCB?.Invoke(this);
    }
}
