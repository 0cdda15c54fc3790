/*
 * Tooltip listing the materials needed for an inscription at targetLevel, and the hero level that
 * unlocks that slot at that level. Unknown inscription ids return without showing anything. The
 * base RunWaitHide hides the tooltip afterwards.
 */
using DG.Tweening;
using UnityEngine;

public class NPCCraftInscriptionInfoPopupTooltipItem : NPCCraftInscriptionTooltipItem
{
    [SerializeField] private STText m_LevelText;
    [SerializeField] private RewardItemSlotItem[] m_MaterialItemSlots;

    public void ShowTooltip(int idInscriptionData, int slotIndex, int targetLevel)
    {
        if (!Datatable.Inst.dtInscriptionData.ContainsKey(idInscriptionData))
            return;

        Datatable.InscriptionData inscriptionData = Datatable.Inst.dtInscriptionData[idInscriptionData];


        for (int index = 0; index < m_MaterialItemSlots.Length; index++)
        {
            SetMaterialItem(m_MaterialItemSlots[index], inscriptionData, targetLevel, index);
        }

        // The slot row is looked up by an id built from the slot index and the target level, and
        // gives the unlocking hero level.
        int idInscriptionSlot = Giant.Util.GetInscriptionSlotId(slotIndex, targetLevel);
        int unlockHeroLv = Datatable.Inst.dtInscriptionSlot[idInscriptionSlot].UnlockHeroLv;
        m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_HERO_LV, unlockHeroLv);

        RunWaitHide();
    }
}
