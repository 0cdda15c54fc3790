/*
 * Tooltip for an inscription slot that is still empty, listing the level-1 materials and the
 * inscription name at level 1. It returns without showing anything when the inscription id is not
 * in the table. The tooltip is placed above the tapped slot and then hidden after a wait by the
 * base RunWaitHide.
 */
using DG.Tweening;
using UnityEngine;

public class NPCCraftInscriptionEmptyTooltipItem : NPCCraftInscriptionTooltipItem
{
    private const float TOOLTIPDELTAX = 280;

    [SerializeField] private Transform m_RootTransform;
    [SerializeField] private STText m_NameText;
    [SerializeField] private RewardItemSlotItem[] m_MaterialsItemSlots;

    public void ShowTooltip(int idInscriptionData, int slotIndex)
    {
        if (!Datatable.Inst.dtInscriptionData.ContainsKey(idInscriptionData))
            return;

        Datatable.InscriptionData inscriptionData = Datatable.Inst.dtInscriptionData[idInscriptionData];
        
        for (int index = 0; index < m_MaterialsItemSlots.Length; index++)
        {
            //NOTE 비어있는 각인이니까 1레벨로 고정 
            SetMaterialItem(m_MaterialsItemSlots[index], inscriptionData, 1, index);
        }

        m_NameText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_NAME_LEVEL, inscriptionData.Name, 1);

        // The x position steps 280 per slot: slot 0 is at -280, slot 1 at 0, slot 2 at 280, and y
        // and z keep their values.
        m_RootTransform.localPosition = new Vector3(-TOOLTIPDELTAX + (TOOLTIPDELTAX * slotIndex), m_RootTransform.localPosition.y,  m_RootTransform.localPosition.z);

        RunWaitHide();
    }
}
