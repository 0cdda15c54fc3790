/*
 * Shows an area's name, its star table and the percentage of stage stars gained, for the area ID
 * given as the first Show argument. The first hide of an area is deferred: a clear flag is stored
 * in the client data and sent through GiantHandler. The popup closes only in that request's
 * success callback. Areas already flagged close at once.
 */
using UnityEngine;

public class ClearAreaPopup : PopupUI
{
    [SerializeField] 
    private STText m_AreaNameText = null;
    [SerializeField] 
    private STText m_AreaClearRatioText = null;
    [SerializeField] 
    private STPrefabGenerator m_AreaStageStarTablePrefabGenerator = null;

    private AreaStageStarTable m_AreaStageStarTableItem = null;
    /// <summary>
    /// Set by Init, and read by Hide to choose which area's clear flag to check and write.
    /// </summary>
    private int m_IDSearch;

    #region Mehthod - PopupUI Override

    public override void Show(params object[] values)
    {
        base.Show(values);
        if (values.Length >= 1)
        {
            ShowPopup((int)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        System.Action cb = () =>
        {
            base.Hide(values);
            HidePopup();
        };

        if (AccountDataStore.instance.IsExistAreaClearFlag(m_IDSearch))
        {
            cb();
        }
        else
        {
            AccountDataStore.instance.clientData.areaClearFlags[m_IDSearch] = new GiantNetElement();
            GiantHandler.Inst.doClientData(AccountDataStore.instance.clientData).SetSuccessAction(() =>
            {
                SendAnalysticEvent(m_IDSearch);
                cb();
            });
        }
    }

    private void ShowPopup(int idSearch)
    {
        m_AreaStageStarTableItem = m_AreaStageStarTablePrefabGenerator.Get<AreaStageStarTable>();
        Init(idSearch);
        CompleteShowAnimation();
    }

    private void SendAnalysticEvent(int idSearch)
    {
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }

    #endregion

    #region Method

    private void Init(int idSearch)
    {
        m_IDSearch = idSearch;
        m_AreaStageStarTableItem.SetData(idSearch);
        m_AreaNameText.text = Datatable.Inst.GetAreaName(idSearch);

        int maxStageStar = AccountDataStore.instance.GetMaxStageStar(idSearch);
        // Gained stars over the maximum, as a percentage. For example, 9 of 12 gives 75, which is
        // shown with one decimal place as 75.0%.
        float ratio = AccountDataStore.instance.GetGainStageStar(idSearch) / (float)maxStageStar * 100;
        m_AreaClearRatioText.text = AL.Util.StringFormat("{0}%", ratio.ToString("N1"));
    }

    #endregion
}
