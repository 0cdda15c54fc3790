/*
 * Plays the outcome of an inscription enchant. It writes the success or fail text into every
 * result label, plays the matching effect, stops the other one, and runs endCB when the played
 * effect completes.
 */
using System;
using GiantAPI;
using UnityEngine;

public class NPCInscriptionEnchantResult : MonoBehaviour
{
    [SerializeField] private STEffectGenerator  m_FailEffect = null;

    [SerializeField] private STEffectGenerator  m_SuccessEffect = null;

    [SerializeField] private STText[]           m_ResultTexts = null;

    public void Show(bool isFail, Action endCB)
    {
        // Clearing both completion actions first means only the effect played in this call carries
        // endCB.
        m_FailEffect.SetOnCompleteAction(null);
        m_SuccessEffect.SetOnCompleteAction(null);

        if(isFail) {
            for(int i = 0; i < m_ResultTexts.Length; ++i) {
                m_ResultTexts[i].text = Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_ENCHANT_FAIL);
            }

            m_FailEffect.SetOnCompleteAction(endCB);
            m_FailEffect.Play();
            m_SuccessEffect.Stop();
        } else {
            for(int i = 0; i < m_ResultTexts.Length; ++i) {
                m_ResultTexts[i].text = Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_ENCHANT_SUCCESS);
            }

            m_SuccessEffect.SetOnCompleteAction(endCB);
            m_FailEffect.Stop();
            m_SuccessEffect.Play();
        }


        gameObject.SetActive(true);
    }
}
