// -------------------------------------------------------------
// 상점 상품 구매 확인 팝업
// -------------------------------------------------------------

using System;
using UnityEngine;

// -------------------------------------------------------------
// [[ SummonShopDetailPopup ]]
public class SummonShopDetailPopup : PopupUI
{
    #region [[ Variables ]]
    [SerializeField]
    STText m_TitleText = null;

    [SerializeField]
    STText m_DescText = null;
    
    [SerializeField]
    SummonShopSummonButtonItem m_SummonButtonItem = null;
    
    [SerializeField]
    GameObject m_TermsObject = null;
    
    // 구매 버튼 클릭
    Action<int> m_OnPurchaseAction = null;
    #endregion

    #region [[ override PopupUI ]]
    /// <summary>
    /// Expects values[0] as the goods ID (int) and values[1] as the purchase callback
    /// (Action&lt;int&gt;).
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);
        if (values != null && 2 <= values.Length)
        {
            ShowPopup((int)values[0], (Action<int>)values[1]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
    }
    #endregion

    #region [[ functions ]]
    void ShowPopup(int idGoods, Action<int> onPurchaseAction)
    {
        // Reads the goods row by direct index, so idGoods must exist in the goods table.
        Datatable.Goods goods = Datatable.Inst.dtGoods[idGoods];

        m_OnPurchaseAction = onPurchaseAction;

        m_TitleText.text = goods.Name;
        m_DescText.text = goods.DescPopupText;
        // The summon button reports its goods ID back through OnClickButtonAction, which forwards
        // it to the caller's callback.
        m_SummonButtonItem.SetData(null, idGoods, OnClickButtonAction);
        // The terms link is shown only for goods with a positive InappID and only when the utility
        // reports that purchase terms are enabled.
        m_TermsObject.SetActive(goods.InappID > 0 && Giant.Util.IsOnPurchaseTerms());
        
        // Show completion happens here, so it runs only when Show received both values.
        CompleteShowAnimation();
    }

    void HidePopup()
    {
        CompleteHideAnimation();
    }

    void OnClickButtonAction(int idGoods)
    {
        m_OnPurchaseAction?.Invoke(idGoods);
    }

    public void OnClickTermsButton()
    {
        Giant.Util.OpenTermsURL();
    }
    #endregion
}
