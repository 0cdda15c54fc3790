/*
 * Shows one craft-mix recipe in a scroll list. SetData reads the recipe and its target item, fills
 * the name, description, time, gold cost and six material slots, and decides whether all costs are
 * met and whether the NPC like value unlocks the recipe. These two flags pick the background
 * sprite and gate OnClickThis. OnClickThis shows a message for the first unmet condition, or
 * passes this row to the callback set by SetTouchCB.
 */
using UnityEngine;

public class NPCCraftMixListItem : STScrollRectItem
{
    [SerializeField] private STText     m_NameText                  = null; // 제작 아이템 이름
    [SerializeField] private STText     m_DescText                  = null; // 제작 아이템 설명
    [SerializeField] private STText     m_RemainTimeText            = null; // 한번 소환 시간
    [SerializeField] private RewardItemSlotItem m_TargetItemSlot    = null; // 제작 아이템
    [SerializeField] private RewardItemSlotItem[] m_MaterialItemSlots = null; // 재료 아이템 리스트
    [SerializeField] private UICostButtonLinker  m_CostButtonLinker = null;  // 제작 비용 셋팅
    [SerializeField] private STImage            m_BGImage = null;
    [SerializeField] private SpriteSet          m_BGSpriteSet = null;
    [SerializeField] private UICostLinker       m_LikeCostLinker = null;

    [HideInInspector] public int                craftMixId = 0;

    private System.Action<NPCCraftMixListItem>  m_TouchCB = null;

    private bool            m_IsEnableMix = false;
    private bool            m_IsEnableLike = false;

    /// <summary>
    /// dt_craft_mix id 로 리스트 표현 리스트 정보 세팅
    /// </summary>
    public NPCCraftMixListItem SetData(int craftMixId_, int npcLike_)
    {
        // An unknown recipe id returns with nothing changed, so craftMixId and the widgets keep
        // their earlier values.
        if (!Datatable.Inst.dtCraftMix.ContainsKey(craftMixId_))
            return this;

        craftMixId = craftMixId_;
        Datatable.CraftMix craftMixData = Datatable.Inst.dtCraftMix[craftMixId];
        Datatable.ItemBase item = Datatable.Inst.dtItemBase[craftMixData.TargetItemID];

        // 제조하는 아이템
        m_TargetItemSlot.SetItem(item.ID);

        // Item tier picks the color: tier 1 uses Tier1 and tier 3 uses the color two after it.
        m_NameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Tier1 + (item.Tier - 1));
        m_NameText.text = item.Name;

        m_DescText.text = item.TooltipDesc();

        // 시간
        m_RemainTimeText.text = Giant.Util.GetFormattedTime(craftMixData.Time, 35);

        // 묶음 아이템 - 버튼
        m_CostButtonLinker.SetEnoughCostType(PlayerDataFieldType.Gold, craftMixData.Price, BUFF_EVENT.NONE);

        // Indexes 0 to 5 hold the six material checks and index 6 holds the gold check.
        bool[] isEnableMaterial = new bool[7];

        isEnableMaterial[0] = m_MaterialItemSlots[0].SetItemHaveCount(craftMixData.CostItemID_0, craftMixData.CostItemVal_0);
        isEnableMaterial[1] = m_MaterialItemSlots[1].SetItemHaveCount(craftMixData.CostItemID_1, craftMixData.CostItemVal_1);
        isEnableMaterial[2] = m_MaterialItemSlots[2].SetItemHaveCount(craftMixData.CostItemID_2, craftMixData.CostItemVal_2);
        isEnableMaterial[3] = m_MaterialItemSlots[3].SetItemHaveCount(craftMixData.CostItemID_3, craftMixData.CostItemVal_3);
        isEnableMaterial[4] = m_MaterialItemSlots[4].SetItemHaveCount(craftMixData.CostItemID_4, craftMixData.CostItemVal_4);
        isEnableMaterial[5] = m_MaterialItemSlots[5].SetItemHaveCount(craftMixData.CostItemID_5, craftMixData.CostItemVal_5);

        // Gold is compared with the account's gold directly, in addition to the cost button.
        isEnableMaterial[6] = AccountDataStore.instance.user.tGold >= craftMixData.Price;

        // The like requirement is inclusive: like 50 unlocks a recipe that needs 50.
        m_IsEnableLike = npcLike_ >= craftMixData.UnlockLike;

        // 모든 재료가 있어야만 클릭가능
        m_IsEnableMix = true;
        // The first missing material or a gold shortfall makes the mix unavailable.
        for (int i = 0; i < isEnableMaterial.Length; i++)
        {
            if (isEnableMaterial[i] == false)
            {
                m_IsEnableMix = false;
                break;
            }
        }

        // 조합 가능에 따른 컬러 표시
        m_BGImage.sprite = m_BGSpriteSet.GetSprite(m_IsEnableMix && m_IsEnableLike ? SpriteType.NPC_CRAFT_MIX_TARGET_CELL : SpriteType.NPC_CRAFT_MIX_TARGET_CELL_DISABLE);

        // 해금에 필요한 우정
        m_LikeCostLinker.SetText(craftMixData.UnlockLike.ToString());
        // The required like value turns to the warning color while the recipe is still locked.
        m_LikeCostLinker.SetTextColorType(m_IsEnableLike ? ColorType.Normal : ColorType.Warning);

        return this;
    }

    public NPCCraftMixListItem SetTouchCB(System.Action<NPCCraftMixListItem> touchCB_)
    {
        m_TouchCB = touchCB_;
        return this;
    }

    /// <summary>
    /// 조합 진행 슬롯을 터치했을 때의 이벤트
    /// </summary>
    public void OnClickThis()
    {
        // 우정이 부족하면
        if (!m_IsEnableLike)
        {
            // Like is checked before materials, so a locked recipe shows the like message even
            // when materials are also short.
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_DISABLE_LIKE);
            return;
        }
        
        // 재료가 부족하면
        if (!m_IsEnableMix)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
            return;
        }

        // 조합 실행
        if (m_TouchCB != null)
            m_TouchCB(this);
    }
}
