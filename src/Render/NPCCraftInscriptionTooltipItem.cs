/*
 * Base behavior for an inscription tooltip. RunWaitHide shows it and hides it after the
 * TooltipManager wait time. A root click hides it at once, and SetMaterialItem fills one material
 * slot.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 문장 조합 자세히 보기
/// </summary>
public class NPCCraftInscriptionTooltipItem : MonoBehaviour
{
    public void OnClickRoot()
    {
        Hide();
    }

    public void Hide()
    {
        // 다시 이 아이템 끄기
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 재료 슬롯 설정
    /// </summary>
    protected void SetMaterialItem(RewardItemSlotItem item, Datatable.InscriptionData inscriptionData, int targetLevel, int materialIndex)
    {
        int idMaterial = inscriptionData.GetInscriptionMaterialId(materialIndex);
        int labelValue = inscriptionData.GetInscriptionMaterialCount(materialIndex, targetLevel);

        // Slots with no material id or no positive count for the target level are hidden.
        if (idMaterial != 0 && labelValue > 0)
        {
            item.gameObject.SetActive(true);
            item.SetItemHaveCount(idMaterial, labelValue);
        }
        else
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 툴팁 기다렸다가 꺼짐 실행
    /// </summary>
    protected void RunWaitHide()
    {
        gameObject.SetActive(true);
        // Restarting by name cancels the pending hide, so each call waits the full time again.
        StopCoroutine("WaitForHide");
        StartCoroutine("WaitForHide");
    }

    private IEnumerator WaitForHide()
    {
        // Real time is used, so the wait is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(TooltipManager.Inst.HideWaitTime);

        Hide();
    }
}
