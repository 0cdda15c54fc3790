/*
 * Shows one purchasable goods item with its list of goal rewards, and lets the player buy the
 * goods or claim goals that are ready. Show takes a goods ID and a hide callback. UpdateUI then
 * fills the title, description and price, plus one list item per GoodsGoal row of that goods, in
 * ascending goal ID order. m_PurchaseGoalDic maps each goal ID to its row so a claim can refresh
 * just that row. A purchase rebuilds the whole list once its confirmation is dismissed. Hide
 * clears everything, then runs the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 상점 - 보상 팝업
/// </summary>
public class PurchaseGoalRewardPopup : PopupUI
{
    #region SerializeField
    [SerializeField] private RewardResultListPopup m_RewardResultListPopupPrefab = null;

    [SerializeField] private PurchaseGoalListItem m_PurchaseGoalListItemPrefeb = null;
    [SerializeField] private STScrollRect m_ScrollRect = null;

    [SerializeField] private GameObject m_PurchaseButton = null;

    [SerializeField] private STText m_TextTitle = null;
    [SerializeField] private STText m_TextDesc = null;
    [SerializeField] private STText m_TextPrice = null;
    #endregion


    #region Private Fields
    /// <summary>
    /// Maps goal ID to list item. UpdateUI fills it, Clear empties it, and a successful claim looks
    /// its row up here.
    /// </summary>
    private Dictionary<int, PurchaseGoalListItem> m_PurchaseGoalDic = new Dictionary<int, PurchaseGoalListItem>();
    #endregion


    #region Private Fields
    /// <summary>
    /// Set only in Show. It is read by UpdateUI, by the purchase button and by the reward list
    /// popup.
    /// </summary>
    int m_IdGoods;
    /// <summary>
    /// Runs on every Hide. It is not reset, so it keeps its old value if a later Show lacks two
    /// values.
    /// </summary>
    Action m_HideAction;
    public GameObject m_TermsObject;
    #endregion


    #region Base Methods
    public override void Show(params object[] values)
    {
        base.Show(values);

        // Both values must be present and non-null. The first is cast to int and the second to
        // Action, and a wrong type throws. If either check fails, nothing is rebuilt.
        if (values.Length > 1 && values[0] != null && values[1] != null)
        {
            m_IdGoods = (int)values[0];
            m_HideAction = (Action)values[1];
            
            UpdateUI();
            m_ScrollRect.ScrollToFirst();
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        Clear();

        // This runs after Clear, so the caller's callback sees the list already emptied.
        m_HideAction?.Invoke();

        CompleteHideAnimation();
    }
    #endregion

    #region Private Methods
    void Clear()
    {
        // Each row's own Clear runs before the map and the scroll view are emptied.
        foreach (var item in m_PurchaseGoalDic)
            item.Value.Clear();
        m_PurchaseGoalDic.Clear();

        m_ScrollRect.Clear();
    }

    void UpdateUI()
    {
        Clear();

        Datatable.Goods goodsData = Datatable.Inst.dtGoods[m_IdGoods];
        m_TextTitle.text = goodsData.Name;
        m_TextDesc.text = goodsData.DescPopupText;
        m_TextPrice.text = PlatformManager.Inst.GetInappDisplayPrice(m_IdGoods);

        // Every GoodsGoal row is scanned and those whose GoodsID matches are kept. Sorting by goal
        // ID fixes the order, so goals 303, 301 and 302 display as 301, 302, 303.
        List<KeyValuePair<int, Datatable.GoodsGoal>> goodsGoalList = Datatable.Inst.dtGoodsGoal.Where(i => i.Value.GoodsID == m_IdGoods).ToList();
        goodsGoalList.Sort((item1, item2) => {
            return item1.Value.ID.CompareTo(item2.Value.ID);
        });

        foreach (var goodsGoal in goodsGoalList)
        {
            PurchaseGoalListItem listItem = m_ScrollRect.GetReuseItem<PurchaseGoalListItem>(m_PurchaseGoalListItemPrefeb);
            listItem.SetData(goodsGoal.Value.ID, OnClickBtnReceiveGoal);
            m_PurchaseGoalDic.Add(goodsGoal.Value.ID, listItem);
        }

        // The buy button shows only while the account has no goods log entry for this goods, so it
        // is hidden once the goods has been bought.
        m_PurchaseButton.SetActive(AccountDataStore.instance.goodsLogs.ContainsKey(m_IdGoods) == false);
        // The terms object is touched only for in-app goods; for other goods it keeps whatever
        // state it had.
        if(goodsData.InappID > 0)
            m_TermsObject.SetActive(Giant.Util.IsOnPurchaseTerms());
    }
    #endregion

    #region Packet Methods
    public void OnClickBtnClose()
    {
        Hide();
    }

    /// <summary>
    /// On success, UpdateUI runs only after the confirmation is dismissed. It re-evaluates every
    /// goal row and the buy button.
    /// </summary>
    public void OnClickBtnPurchaseGoods()
    {
        GameManager.Inst.Purchase(m_IdGoods, false, -1, (success) =>
        {
            if(success)
            {
                SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.PURCHASE_INAPP_COMPLETE, UITextEnum.COMMON_OK)
                                        .SetClickButtonAction(() =>
                                        {
                                            UpdateUI();
                                        });
            }
        });
    }

    public void OnClickBtnReceiveGoal(int idGoodsGoal)
    {
        // Only ReadyToGet sends a claim request; every other state just shows a message.
        PurchaseGoalState goalState = Datatable.Inst.GetGoalState(idGoodsGoal);

        Datatable.GoodsGoal curGoal = Datatable.Inst.dtGoodsGoal[idGoodsGoal];
        // The goods row is looked up through the goal, not through m_IdGoods, to read its
        // ByMailUnit setting.
        Datatable.Goods goodsData = Datatable.Inst.dtGoods[curGoal.GoodsID];

        switch(goalState)
        {
            case PurchaseGoalState.NotOpen:
                #region Not Open
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.PURCHASE_MUST_BUY);
                #endregion
                break;
            case PurchaseGoalState.Open:
                #region Open
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.PURCHASE_NEED_TO_GOAL);
                #endregion
                break;
            case PurchaseGoalState.ReadyToGet:
                #region Ready to Get
                GiantHandler.Inst.doClaimGoal(idGoodsGoal)
                    .SetSuccessAction(() =>
                    {
                        // ByMailUnit zero opens the reward list only if the account holds reward
                        // data; with no data, nothing is shown and the row is not refreshed. Any
                        // other value shows a receive message and refreshes the row on OK.
                        if (goodsData.ByMailUnit == 0)
                        {
                            if (AccountDataStore.instance.GetRewardDataList().Length > 0)
                            {
                                GlobalPopupManager.Inst.ShowPopup(m_RewardResultListPopupPrefab, RewardResultPopupType.Purchase, m_IdGoods)
                                                        .SetShowPopupAction(() => {
                                                            // Only the claimed row is refreshed, found by goal
                                                            // ID.
                                                            m_PurchaseGoalDic[idGoodsGoal].UpdateUI();
                                                        });
                            }
                        }
                        else
                        {
                            SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.PURCHASE_RECEIVE_REWARD, UITextEnum.COMMON_OK)
                                                    .SetClickButtonAction(() =>
                                                    {
                                                        m_PurchaseGoalDic[idGoodsGoal].UpdateUI();
                                                    });
                        }
                    });
                #endregion
                break;
            case PurchaseGoalState.Complete:
                #region Complete
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.PURCHASE_ALREADY_RECEIVE);
                #endregion
                break;
        }
    }

    public void OnClickBtnTerms()
    {
        Giant.Util.OpenTermsURL();
    }
    #endregion
}
