/*
 * Shows one of a hero's inscription slots (index 0 to 2) as locked, empty or active. SetData looks
 * up the slot's inscription id in the hero table, works out the target level, enchant and slot id,
 * classifies the slot, and fills only the widgets for that state. Missing data hides the object.
 * The public fields it fills are for whoever receives the callback registered with
 * SetOnClickThisButton. A locked slot shows its unlock level instead of calling back.
 */
using UnityEngine;

public class NPCCraftInscriptionItem : MonoBehaviour
{
    // Inspector
    [SerializeField] private GameObject m_LockObject    = null;  // 잠금
    [SerializeField] private GameObject m_EmptyObject   = null; // 비어 있음
    [SerializeField] private GameObject m_ActiveObject  = null; // 장착
    [SerializeField] private GameObject m_SelectObject  = null;  // 선택중

    [SerializeField] private STRawImage m_IconRawImage = null;          // 아이콘
    [SerializeField] private STRawImage m_DisableIconRawImage = null;   // 비 활성화 아이콘
    [SerializeField] private STText     m_UnlockLevelText = null;       // 잠금 레벨 표시
   
    [SerializeField] private STImage    m_EmptyPlusImage    = null;
    [SerializeField] private STText     m_LevelText     = null;     // 문장 레벨
    [SerializeField] private STText     m_MainStatText  = null;     // 주 능력치
    [SerializeField] private STText     m_SubStatValueText = null;  // 보조 능력치
    [SerializeField] private STButton   m_ThisButton    = null;     // 이 버튼

    [SerializeField] private GameObject     m_EnchantStarImageObject    = null; // 강화 표시
    [SerializeField] private GameObject     m_EnchantTextObject         = null; // 텍스트 강화
 
    [SerializeField] private GameObject[]   m_EnchantStarImages     = null;  // 강화 별
    [SerializeField] private STText         m_EnchantStarText       = null;  // 강화 텍스트

    // 프라이빗 멤버 변수
    private System.Action<NPCCraftInscriptionItem>   m_OnClickItem     = null; // 아이템 터치 이벤트

    /// <summary>
    /// Written only by GetInscriptionType, and only for slots without a saved inscription. Both the
    /// lock text and the lock click message read it.
    /// </summary>
    private int                                      m_UnlockLevel     = 0;

    // 외부 사용 프로퍼티
    [HideInInspector] public InscriptionType        inscriptionType     = InscriptionType.Lock;
    [HideInInspector] public int                    idInscriptionData     = 0;
    [HideInInspector] public int                    idInscriptionSlot   = 0;
    [HideInInspector] public int                    slotIndex        = 0;
    [HideInInspector] public int                    targetLevel         = 0;
    [HideInInspector] public int                    enchant             = 0;    // 0이면 강화 X
   
    // 세팅
    public NPCCraftInscriptionItem SetData(GiantHeroData heroData, int slotIndex_, bool isNPCCraft_)
    {
        slotIndex = slotIndex_;
        // An unknown hero or an index outside 0 to 2 gives 0, which hides this item below.
        idInscriptionData = GetInscriptionId(heroData.idHero, slotIndex_);

        if (idInscriptionData == 0 || !Datatable.Inst.dtInscriptionData.ContainsKey(idInscriptionData))
        {
            // Returns this even when hidden, so chained calls still work. Fields other than
            // slotIndex and idInscriptionData keep their earlier values.
            gameObject.SetActive(false);
            return this;
        }

        Datatable.InscriptionData inscriptionData = Datatable.Inst.dtInscriptionData[idInscriptionData];

        GiantHeroInscriptionData inscriptionSlot = heroData.inscription.ContainsKey(slotIndex) ? heroData.inscription[slotIndex] : null;
        // The target is the next level: a slot at level 2 targets 3, and a slot with no saved
        // inscription targets 1.
        targetLevel = inscriptionSlot != null ? inscriptionSlot.level + 1 : 1;
        enchant = inscriptionSlot != null ? inscriptionSlot.enchant : 0;
        // Must run before GetInscriptionType, which looks up this slot id in dtInscriptionSlot to
        // find the unlock level.
        idInscriptionSlot = Giant.Util.GetInscriptionSlotId(slotIndex, targetLevel);

        inscriptionType = GetInscriptionType(heroData, slotIndex);

        m_LockObject.SetActive(inscriptionType == InscriptionType.Lock);
        m_EmptyObject.SetActive(inscriptionType == InscriptionType.Empty);
        m_ActiveObject.SetActive(inscriptionType == InscriptionType.Active);
        m_SelectObject.SetActive(false);

        // 상태에 따른 팝업 내 다른 표시
        switch (inscriptionType)
        {
            case InscriptionType.Lock:      // 슬롯 잠김
            {
                    m_MainStatText.text = string.Empty;

                    m_SubStatValueText.text = string.Empty;

                    // m_UnlockLevel was just set by GetInscriptionType, because a locked slot is
                    // never in the hero's inscription map.
                    m_UnlockLevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, m_UnlockLevel);
                    break;
            }
            case InscriptionType.Empty:     // 슬롯 비어있음
            {
                    m_MainStatText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Disable);
                    // An empty slot previews the level 1 main stat in the disabled color.
                    m_MainStatText.text = inscriptionData.GetMainStatStringDisable(1);
                    
                    m_SubStatValueText.text = string.Empty;

                    m_DisableIconRawImage.AsyncLoadTexture(Datatable.Inst.dtInscriptionData[idInscriptionData].ImageRes);

                    // The plus sign is shown only in NPC craft mode.
                    m_EmptyPlusImage.gameObject.SetActive(isNPCCraft_);

                    break;
            }
            case InscriptionType.Active:    // 슬롯 활성화
            {
                    // An active slot shows its current level, not targetLevel, which is one
                    // higher.
                    m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, inscriptionSlot.level);

                    inscriptionSlot.SetIcon(m_IconRawImage);

                    m_MainStatText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Normal);
                    m_MainStatText.text = inscriptionSlot.mainStatString;

                    m_SubStatValueText.text = inscriptionSlot.subStatString;

                    EnchantUIInit(inscriptionSlot.enchant);
                    break;
            }

        }

        return this;
    }

    /// <summary>
    /// 슬롯의 이벤트 등록
    /// </summary>
    public NPCCraftInscriptionItem SetOnClickThisButton(System.Action<NPCCraftInscriptionItem> onClickThis)
    {
        m_OnClickItem = onClickThis;
        return this;
    }

    /// <summary>
    /// 아이템 선택된 상태로 변경 / 해제
    /// </summary>
    /// <param name="isSelect"></param>
    public void SetSelect(bool isSelect)
    {
        m_SelectObject.SetActive(isSelect);
    }

    /// <summary>
    /// 슬롯 터치 이벤트
    /// </summary>
    public void OnClickThisButton()
    {
        // 문장 슬롯이 잠겨 있다면
        if (inscriptionType == InscriptionType.Lock)
        {
            // A locked slot stops here, so the click callback never receives a locked item.
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_UNLOCK_LEVEL_NOTICE, m_UnlockLevel));
            return;
        }

        // 클릭 이벤트 호출
        if (m_OnClickItem != null)
            m_OnClickItem(this);
    }

    #region Helper

    private int GetInscriptionId(int idHero, int slotIndex)
    {
        if (!Datatable.Inst.dtHeroData.ContainsKey(idHero))
            return 0;

        Datatable.HeroData heroData = Datatable.Inst.dtHeroData[idHero];
        switch (slotIndex)
        {
            // Each slot index maps to its own inscription id column in the hero row.
            case 0:     return heroData.InscriptionID_0;
            case 1:     return heroData.InscriptionID_1;
            case 2:     return heroData.InscriptionID_2;
            default:    return 0;
        }
    }

    /// <summary>
    /// 하나의 Inscription Item(하나의 영웅이 가진 세개 슬롯 중 하나)를 잠금 상태인지, 비어 잇는 지, 활성 상태인 지 파악
    /// </summary>
    private InscriptionType GetInscriptionType(GiantHeroData heroData, int slotIndex)
    {
        // Any saved entry makes the slot active whatever the hero's level. Otherwise the unlock
        // level comes from the slot row for target level 1.
        if (heroData.inscription.ContainsKey(slotIndex)) return InscriptionType.Active;

        // 잠김과 비어잇는 포지션은 NPC 레벨 업을 통해 잠금을 해제함
        m_UnlockLevel = Datatable.Inst.dtInscriptionSlot[idInscriptionSlot].UnlockHeroLv;
        // For example, a level 9 hero with UnlockHeroLv 10 gets Lock, and at level 10 gets Empty.
        if (heroData.level < m_UnlockLevel) return InscriptionType.Lock;

        return InscriptionType.Empty;
    }

    /// <summary>
    /// 강화 정보
    /// </summary>
    private void EnchantUIInit(int enchant)
    {
        // With five star images, enchant 5 lights all five stars and enchant 6 switches to the
        // text "6".
        bool isOverCountEnchant = enchant > m_EnchantStarImages.Length;
        m_EnchantStarImageObject.SetActive(!isOverCountEnchant);
        m_EnchantTextObject.SetActive(isOverCountEnchant);

        if(isOverCountEnchant)
        {
            m_EnchantStarText.text = enchant.ToString();
        }
        else
        {
            // 강화 별 갯수로 처리 
            for (int i = 0; i < m_EnchantStarImages.Length; i++)    
                m_EnchantStarImages[i].SetActive(i < enchant);
        }
    }

    #endregion // Helper
}
