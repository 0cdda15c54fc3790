/*
 * Shows a promotional banner popup built from one CRM detail row, with up to two purchase buttons
 * taken from an object pool. Show reads the detail ID from its first value and calls SetData,
 * which clears old buttons and loads a banner texture chosen by device language. The buttons and
 * the terms object are set up only inside the texture-load callback. Each button calls
 * PurchaseAction, which buys and then shows either the reward list or a postbox message before
 * hiding. m_CrmItemList records the popped buttons so that Clear can push them back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AL;

/// <summary>
/// 크리스탈 마켓 - CRM 팝업
/// </summary>
public class PurchaseCrmPopup : PopupUI
{
    #region SerializeField
    [SerializeField] private STRawImage m_RawImageBanner = null;
    [SerializeField] private Transform m_BtnParent = null;
    [SerializeField] private GameObject CrmItemPrefab = null;
    [SerializeField] private RewardResultListPopup m_RewardResultListPopupPrefab = null;
    [SerializeField] private GameObject m_TermsObject = null;
    [SerializeField] private GameObject m_GotchaPercentageBtn = null;
    #endregion

    #region Private Fields
    /// <summary>
    /// Every button popped for this popup must be added here; Clear returns only the buttons in
    /// this list to the pool.
    /// </summary>
    private List<PurchaseCrmListItem> m_CrmItemList = new List<PurchaseCrmListItem>();
    #endregion

    #region Base Methods
    public override void Show(params object[] values)
    {
        base.Show(values);

        // The first value must be a boxed int, and the cast throws for any other type. A missing
        // or null value skips SetData, so no buttons are created.
        if (values.Length > 0 && values[0] != null)
        {
            var idCrmDetail = (int)values[0];
            SetData(idCrmDetail);
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        Clear();

        CompleteHideAnimation();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Clear runs on Hide and at the start of SetData. The terms object it hides is shown again
    /// only when a banner load completes.
    /// </summary>
    void Clear()
    {
        foreach (var item in m_CrmItemList)
            GameObjectPool.Push(item.gameObject);
        m_CrmItemList.Clear();

        m_TermsObject.SetActive(false);
    }
    #endregion

    #region Public Methods
    public void SetData(int idCrmDetail)
    {
        Clear();

        Datatable.CRMPopupDetail ItemData = Datatable.Inst.dtCRMPopupDetail[idCrmDetail];
        {
            // The loot box notice button appears only when LootBoxNotice is exactly 1.
            m_GotchaPercentageBtn.SetActive(ItemData.LootBoxNotice == 1);
            // GoodsRes is a format string filled with the device language, so one row can name a
            // banner per language. Buttons are added only after the texture callback fires.
            m_RawImageBanner.AsyncLoadTexture(ItemData.GoodsRes.StringFormat(DeviceSaveManager.Inst.GetLanguage()), (Texture texture) =>
            {
                // A goods ID of zero or below leaves that slot empty. For example, GoodsID0 = 0
                // and GoodsID1 = 12 gives a single button for goods 12.
                if (ItemData.GoodsID0 > 0)
                {
                    PurchaseCrmListItem item0 = GameObjectPool.Pop(CrmItemPrefab, false, m_BtnParent, false).GetComponent<PurchaseCrmListItem>();
                    item0.SetData(ItemData.GoodsID0, (int idGoods) =>
                    {
                        PurchaseAction(idGoods);
                    });
                    m_CrmItemList.Add(item0);
                }

                if (ItemData.GoodsID1 > 0)
                {
                    PurchaseCrmListItem item1 = GameObjectPool.Pop(CrmItemPrefab, false, m_BtnParent, false).GetComponent<PurchaseCrmListItem>();
                    item1.SetData(ItemData.GoodsID1, (int idGoods) =>
                    {
                        PurchaseAction(idGoods);
                    });
                    m_CrmItemList.Add(item1);
                }

                m_TermsObject.SetActive(Giant.Util.IsOnPurchaseTerms());
            });
        }
    }
    #endregion

    #region Packet Methods
    /// <summary>
    /// The purchase is made without the buff flag. If it fails, nothing happens and the popup stays
    /// open. On success, ByMail zero plays the refill sound and opens the reward list with Hide as
    /// its show action; any other value hides this popup once the postbox message button is
    /// clicked.
    /// </summary>
    void PurchaseAction(int idGoods)
    {
        GameManager.Inst.Purchase(idGoods, false, -1, (success) =>
        {
            if(success)
            {
                Datatable.Goods goodsData = Datatable.Inst.dtGoods[idGoods];

                if(goodsData.ByMail == 0)
                {
                    SoundManager.instance.PlayEffect(SoundEffect.RefillGold);
                    GlobalPopupManager.Inst.ShowPopup(m_RewardResultListPopupPrefab, RewardResultPopupType.Purchase, idGoods).SetShowPopupAction(() => { Hide(); });
                }
                else
                {
                    SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SEND_POSTBOX, goodsData.Name)).SetClickButtonAction(() =>
                    {
                        Hide();
                    });
                }
            }
        });
    }
    #endregion

    #region On Methods
    public void OnClickBtnClose()
    {
        Hide();
    }

    public void OnClickBtnGotchaPercentage()
    {
        Giant.Util.OpenLootBoxURL();
    }

    /// <summary>
    /// The opt-out flag is stored with the value from GetMidNightTime and saved at once, then the
    /// popup closes.
    /// </summary>
    public void OnClickBtnNeverSeeAgain()
    {
        DeviceSaveManager.Inst.gameSettingData.isShopCrmOff = true;
        DeviceSaveManager.Inst.gameSettingData.savedMidNightTime = Giant.Util.GetMidNightTime();
        DeviceSaveManager.Inst.SaveGameSettingData();
        Hide();
    }

    public void OnClickBtnTerms()
    {
        Giant.Util.OpenTermsURL();
    }
    #endregion
}
