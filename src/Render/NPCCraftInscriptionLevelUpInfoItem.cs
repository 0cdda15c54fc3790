using DG.Tweening;
using UnityEngine;

/// <summary>
/// 문장 레벨업 가이드의 정보를 설정함
/// </summary>
public class NPCCraftInscriptionLevelUpInfoItem : MonoBehaviour
{
    private const float m_AnimationTime = 0.1f;
   
    [SerializeField] private STText     m_NameText      = null; // 문장 이름
    [SerializeField] private STText     m_TimeText      = null; // 제작 소요 시간
    [SerializeField] private STText     m_LevelText     = null; // 문장 제작에 필요한 영웅 레벨
    [SerializeField] private STText     m_StatIncreaseText = null; // 능력치 문구
    [SerializeField] private RewardItemSlotItem[] m_MaterialItemSlots = null;   // 제작 재료
    [SerializeField] private RewardItemSlotItem   m_HeroItem = null; // 영웅 아이템

    private void Disable()
    {
        if(m_HeroItem != null)
            m_HeroItem.transform.DOKill();
    }

    // 문장 데이터 세팅
    public bool SetData(bool isEnableLevel, int idInscriptionData, int idInscriptionSlot, int slotIndex, int targetLevel, int enchant)
    {
        if (!Datatable.Inst.dtInscriptionData.ContainsKey(idInscriptionData))
            return false;

        // 문장 이름 밒 레벨 (이름 컬러는 레벨에 따라서 변경)
        Datatable.InscriptionData inscriptionData = Datatable.Inst.dtInscriptionData[idInscriptionData];
        m_NameText.text = AL.Util.StringFormat("{0} {1}", inscriptionData.Name, Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, targetLevel));
        m_NameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Tier1 + (targetLevel - 1));

        // 소요 시간
        m_TimeText.text = Giant.Util.GetFormattedTime(Datatable.Inst.dtInscriptionSlot[idInscriptionSlot].Time, 35);

        // 영웅 레벨 과 레벨 돌력여부 체크
        int heroLevel = Datatable.Inst.dtInscriptionSlot[idInscriptionSlot].UnlockHeroLv;
        m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_HERO_LV, heroLevel);
        m_LevelText.color = isEnableLevel ? GlobalDataStore.Inst.GetGameColor(ColorType.Normal) : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);

        // 능력치
        m_StatIncreaseText.text = inscriptionData.GetMainStatLevelUpIncreaseString(targetLevel, enchant);

        // 제작에 필요한 재료 그리기, 만약 한개라도 종류가 부족하면 false 리턴
        bool isEnableMaterials = true;
        for (int i = 0; i < m_MaterialItemSlots.Length; i++)
        {
            if (SetMaterialItem(m_MaterialItemSlots[i], inscriptionData, targetLevel, i) == false)
                isEnableMaterials = false;
        }

        gameObject.SetActive(true);
        return isEnableMaterials;
    }

    // 영웅 선택 화면에서는 NPC 레벨업 정보를 숨김 (영웅을 선택해야만, 보여주기 때문)
    public void ShowSelectHero(int idHero, HeroListItem item, System.Action endCB)
    {
        m_NameText.text = string.Empty;
        m_TimeText.text = string.Empty;
        m_LevelText.text = string.Empty;
        m_StatIncreaseText.text = string.Empty;
        for (int i = 0; i < m_MaterialItemSlots.Length; i++)
            m_MaterialItemSlots[i].gameObject.SetActive(false);

        m_HeroItem.SetHero(idHero);
        if (endCB != null)
            endCB();
    }

    #region Helper

    // 재료 셋팅
    private bool SetMaterialItem(RewardItemSlotItem item, Datatable.InscriptionData inscriptionData, int targetLevel, int materialIndex)
    {
        int idMaterial = inscriptionData.GetInscriptionMaterialId(materialIndex);
        int material_count = inscriptionData.GetInscriptionMaterialCount(materialIndex, targetLevel);

        if (idMaterial != 0 && material_count > 0)
        {
            item.gameObject.SetActive(true);
            return item.SetItemHaveCount(idMaterial, material_count);
        }
        else
        {
            item.gameObject.SetActive(false);
            return true;
        }
    }

    #endregion // Helper
}
