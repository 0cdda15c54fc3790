/*
 * Lists the visible goods of the cash purchase group in a scrolling list and runs the purchase
 * flow when an entry is clicked. Show fills the list through UpdateUI, and each list item calls
 * back into OnClickGoods. OnClickGoods rejects sold-out or quest-locked goods and sends offerwall
 * goods to the platform. Any other goods is bought at once or after a detail popup. PurchaseGoods
 * asks GameManager to buy and, on success, either opens a reward result popup or shows a postbox
 * message. The result popup gets callbacks that can reopen the detail popup, which loops back into
 * PurchaseGoods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 상점 - 크리스탈 상품 팝업
/// </summary>
public class PurchaseCashPopup : PopupUI
{
    #region SerializeField
    [SerializeField] private STScrollRect m_ScrollRect = null;
    [SerializeField] private PurchaseListItem m_PurchaseItemPref = null;
    [SerializeField] private STText m_TextTitle = null;

    [SerializeField] private GotchaBoxDetailPopup m_DetailPopupPrefab = null;
    [SerializeField] private RewardResultPopup m_RewardResultPopupPrefab = null;
    #endregion

    #region Base Methods
    /// <summary>
    /// The base runs first, then the list is filled. The values are forwarded, but ShowPopup
    /// ignores them and always uses the cash group.
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup(values);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HidePopup();
    }
    #endregion

    #region Private Methods
    private void ShowPopup(params object[] values)
    {
        PURCHASE_GROUP type = PURCHASE_GROUP.CASH;

        UpdateUI(type);

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }
    #endregion

    #region On Methods
    public void OnClickBtn_Close()
    {
        Hide();
    }
    #endregion

    #region Packet Methods
    void UpdateUI(PURCHASE_GROUP _type)
    {
        // Clearing before each fill keeps a second show from appending another copy of every goods
        // entry.
        m_ScrollRect.Clear();

        m_TextTitle.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_CRYSTAL_TITLE);
        {
            List<Datatable.Goods> list = Datatable.Inst.GetVisibleGoodsList((int)_type);
            foreach (Datatable.Goods info in list)
            {
                var item = m_ScrollRect.GetReuseItem<PurchaseListItem>(m_PurchaseItemPref);
                // Each item keeps only the goods ID and passes itself with that ID to
                // OnClickGoods, so the goods row is read fresh on every click.
                item.SetData(OnClickGoods, info.ID);
            }
        }
    }

    void OnClickGoods(PurchaseListItem listItem, int idGoods)
    {
        Datatable.Goods goodsData = Datatable.Inst.dtGoods[idGoods];

        // The same two checks are repeated in the repeat-purchase callback inside PurchaseGoods,
        // so a goods is refused both on first click and on a repeat buy.
        if(goodsData.IsGoodsSoldOut() || goodsData.IsGoodsFitMainQuest() == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
            return;
        }

        int costValue = goodsData.CostValue();

        // Only OFFERWALL is branched on here; every other type value goes through the normal
        // purchase flow.
        PURCHASE_TYPE inAppType = (PURCHASE_TYPE)goodsData.Type;

        if (inAppType == PURCHASE_TYPE.OFFERWALL)
        {
            PlatformManager.Inst.ShowOfferwall();
        }
        else
        {
            Action doPurchase = () =>
            {
                PurchaseGoods(listItem, idGoods);
            };

            // The detail popup is skipped only for free goods that are not in-app items. For
            // example, cost 0 with InappID 0 buys at once, while cost 0 with InappID 5 still opens
            // the detail popup, which is handed doPurchase.
            if (costValue == 0 && goodsData.InappID <= 0)
            {
                doPurchase();
            }
            else
            {
                GlobalOverlayPopupManager.Inst.ShowPopup(m_DetailPopupPrefab, goodsData, doPurchase);
            }
        }
    }

    /// <summary>
    /// The purchase request is sent first; doPurchaseGotcha holds the result handling and runs only
    /// when the callback reports success, so on failure this method does nothing further.
    /// </summary>
    void PurchaseGoods(PurchaseListItem listItem, int idGoods)
    {
        Datatable.Goods goodsData = Datatable.Inst.dtGoods[idGoods];

        Action doPurchaseGotcha = () =>
        {
            // The reward result popup receives this as its purchasability check. It tests only the
            // sold-out state, not the quest fit.
            Func<bool> checkPurchaseableAction = () =>
            {
                return (goodsData.IsGoodsSoldOut() == false);
            };

            // This is the repeat-purchase path from the redisplayed detail popup. It re-checks
            // both conditions, then calls PurchaseGoods again, which sends a new purchase request.
            Action onClickPurchaseAction = () =>
            {
                if (goodsData.IsGoodsSoldOut() || goodsData.IsGoodsFitMainQuest() == false)
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                }
                else
                {
                    PurchaseGoods(listItem, idGoods);
                }
            };

            Action showPopupForRedisplayAction = () =>
            {
                GlobalOverlayPopupManager.Inst.ShowPopup(m_DetailPopupPrefab, goodsData, onClickPurchaseAction);
            };

            // This action closes any detail popup still open and refreshes the list item, so the
            // row reflects the new purchase.
            Action hidePopupAction = () =>
            {
                GlobalOverlayPopupManager.Inst.HidePopup(m_DetailPopupPrefab);
                listItem.UpdateUI();
            };

            // A ByMail value of zero delivers the goods directly and shows them in the result
            // popup. Any other value shows only a postbox message, keeps this popup open, and
            // refreshes the item when the message button is clicked.
            if (goodsData.ByMail == 0)
            {
                GlobalPopupManager.Inst.HidePopup(m_RewardResultPopupPrefab); // 가차결과창이 이미 있으면 닫고 열어야 한다.
                GlobalPopupManager.Inst.ShowPopup(m_RewardResultPopupPrefab, RewardResultPopupType.GotchaBox, idGoods, checkPurchaseableAction, showPopupForRedisplayAction).SetShowPopupAction(hidePopupAction);

                Hide();
            }
            else
            {
                SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SEND_POSTBOX, goodsData.Name))
                                        .SetClickButtonAction(() =>
                                        {
                                            GlobalOverlayPopupManager.Inst.HidePopup(m_DetailPopupPrefab);
                                            listItem.UpdateUI();
                                        });
            }
        };

        GameManager.Inst.Purchase(goodsData.ID, listItem.isBuffFlag, -1, (success) =>
        {
            if (success == true)
            {
                doPurchaseGotcha();
            }
        });
    }
    #endregion
}
