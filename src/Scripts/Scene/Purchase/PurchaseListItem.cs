/*
 * Draws one shop entry from its goods table row, and reports clicks to the owning list through the
 * callback passed to SetData. SetData stores the callback and the row, then calls UpdateUI.
 * UpdateUI resets every widget and rebuilds the entry in fixed passes: name and image, sale-end
 * timer, reward count, tag, price button, type-specific button overrides, lock text, and limit or
 * cooldown counters. Countdown widgets call UpdateUI again when they reach zero, so the entry
 * redraws itself as sale, daily or cooldown timers expire.
 */
using UnityEngine;
using System.Collections.Generic;
using DatatableKey;
using System.Linq;

public class PurchaseListItem : STScrollRectItem
{
    [SerializeField] private UICostButtonLinker m_CostLinkerCost = null;
    [SerializeField] private STText m_TextRewardCount = null;
    [SerializeField] private STText m_TextName = null;
    [SerializeField] private STRawImage m_RawImageFace = null;
    [SerializeField] private GameObject m_FreeButton = null;
    [SerializeField] private GameObject m_PurchaseButton = null;
    [SerializeField] private STButton m_BackgroundButton = null;
    [SerializeField] private STImage m_ImagePrice = null;
    [SerializeField] private STText m_TextPrice = null;
    [SerializeField] private STText m_TextFreeBtn = null;
    [SerializeField] private STText m_TextButton = null;
    [SerializeField] private STText m_TextBonusTag = null;
    [SerializeField] private GameObject m_ObjLock = null;
    [SerializeField] private STImage m_ImageTag = null;
    [SerializeField] private STText m_TextLock = null;
    [SerializeField] private STText m_TextLimitBuyCount = null;
    [SerializeField] private STText m_TextBuyCount = null;
    [SerializeField] private STText m_TextTag = null;
    [SerializeField] private STText m_TextDesc = null;
    [SerializeField] private TimeTextLinker m_TimeLeftText = null;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup = null;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroupFreeBtn = null;
    [SerializeField] private STImage m_ImageNoti = null;
    [SerializeField] private SpriteSet m_IconNotiSpriteSet = null;
    [SerializeField] private GameObject m_SaleEndBox = null;
    [SerializeField] private TimeTextLinker m_SaleEndTime = null;
    [SerializeField] private GameObject m_ObjDailySale = null;
    [SerializeField] private GameObject m_ObjLimitSale = null;
    [SerializeField] private TimeTextLinker m_DailyTimeLeftText = null;
    [SerializeField] private STText m_TextDailyRemainCount = null;

    /// <summary>
    /// Row looked up by SetData; UpdateUI and the click handler read it, so SetData must run first.
    /// </summary>
    private Datatable.Goods m_GoodsData = null;
    /// <summary>
    /// Goods description rows whose GoodsID matches this goods, rebuilt on every UpdateUI.
    /// </summary>
    private List<KeyValuePair<int, Datatable.GoodsDesc>> m_GoodItemList = null;

    /// <summary>
    /// Passes through the cost linker's buff flag, which is set when the price button is configured
    /// with the goods' buff event.
    /// </summary>
    public bool isBuffFlag { get { return m_CostLinkerCost.IsBuffFlag; } }
    /// <summary>
    /// Receives this item and the goods ID when the purchase button is accepted.
    /// </summary>
    private System.Action<PurchaseListItem, int> _onClickDelegate = null;

    public void SetData(System.Action<PurchaseListItem, int> action, int idGoods)
    {
        _onClickDelegate = action;
        m_GoodsData = Datatable.Inst.dtGoods[idGoods];
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Everything optional is hidden or blanked first, because UpdateUI runs again for the same
        // item from timer callbacks and only some branches below switch widgets back on.
        m_ObjDailySale.SetActive(false);
        m_ObjLimitSale.SetActive(false);
        m_FreeButton.SetActive(false);
        m_PurchaseButton.SetActive(true);
        m_ObjLock.SetActive(false);

        m_TimeLeftText.gameObject.SetActive(false);
        m_TextBuyCount.gameObject.SetActive(false);
        m_TextLimitBuyCount.gameObject.SetActive(false);
        m_TextLock.text = string.Empty;
        m_TextDesc.text = string.Empty;
        m_TextDailyRemainCount.text = string.Empty;
        m_DailyTimeLeftText.gameObject.SetActive(false);

        m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE);
        // The marker is offset by the goods ID, so each goods gets its own marker value.
        m_BackgroundButton.SetMarker(ReplaceAssetMarker.BtnPurReno_00001 + m_GoodsData.ID);
        m_TextName.text = m_GoodsData.Name;
        m_RawImageFace.AsyncLoadTexture(m_GoodsData.ImageRes);
        bool isSoldOut = m_GoodsData.IsGoodsSoldOut();
        bool isFitMainQuest = m_GoodsData.IsGoodsFitMainQuest();
        // Grayed when sold out or not yet unlocked by the main quest; the free button's gray group
        // starts from the same state, but later branches can change either one on its own.
        m_GrayScaleGroup.SetActive(isSoldOut || !isFitMainQuest);
        m_GrayScaleGroupFreeBtn.SetActive(m_GrayScaleGroup.active);
        m_GoodItemList = Datatable.Inst.dtGoodsDesc.Where(i => i.Value.GoodsID == m_GoodsData.ID).ToList();

        // Only goods with the SERVER time-limit type show a sale-end countdown, and it redraws the
        // entry when the sale ends.
        if (((PURCHASE_SALE_TIME_TYPE)m_GoodsData.GetTimeLimitType()) == PURCHASE_SALE_TIME_TYPE.SERVER)
        {
            m_SaleEndBox.SetActive(true);
            m_SaleEndTime.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
            m_SaleEndTime.SetServerEndTime(m_GoodsData.EndTime);
            m_SaleEndTime.timeEndAction = this.UpdateUI;
        }
        else
        {
            m_SaleEndBox.SetActive(false);
        }

        m_TextRewardCount.text = string.Empty;
        // With AmountDisplay 1, the first description row picks the item, and the values of all
        // rows for that same item are summed: rows (A,100), (A,50), (B,10) show "150" and A's
        // name, and B is ignored.
        if(m_GoodsData.AmountDisplay == 1 && m_GoodItemList != null && m_GoodItemList.Count > 0)
        {
            Datatable.ItemBase tmpItem = Datatable.Inst.dtItemBase[m_GoodItemList[0].Value.ItemID];
            //아이템 ID로 검색 및 합산
            int count = 0;
            foreach(var item in m_GoodItemList)
            {
                if(item.Value.ItemID == tmpItem.ID)
                    count += item.Value.ItemVal;
            }
            m_TextRewardCount.text = AL.Util.StringFormat("{0} {1}", count, tmpItem.Name);
        }
        
        if (!string.IsNullOrEmpty(m_GoodsData.BonusTag))
        {
            m_TextBonusTag.text = m_GoodsData.BonusTag;
        }
        else
        {
            m_TextBonusTag.text = string.Empty;
        }

        // Each known tag shows the tag image with its own color and label; any other tag value
        // hides it.
        switch((PURCHASE_TAG)m_GoodsData.TagType)
        {
            case PURCHASE_TAG.EVENT:
                {
                    m_ImageTag.gameObject.SetActive(true);
                    m_ImageTag.color = GlobalDataStore.Inst.GetGameColor(ColorType.Rate);
                    m_TextTag.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_EVENT);
                }
                break;
            case PURCHASE_TAG.HOT:
                {
                    m_ImageTag.gameObject.SetActive(true);
                    m_ImageTag.color = GlobalDataStore.Inst.GetGameColor(ColorType.BaseExp);
                    m_TextTag.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_HOT);
                }
                break;
            case PURCHASE_TAG.NEW:
                {
                    m_ImageTag.gameObject.SetActive(true);
                    m_ImageTag.color = GlobalDataStore.Inst.GetGameColor(ColorType.Base);
                    m_TextTag.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_TAG_NEW);
                }
                break;
            default:
                {
                    m_ImageTag.gameObject.SetActive(false);
                    m_TextTag.text = string.Empty;
                }
                break;
        }

        int costValue = 0;
        costValue = m_GoodsData.CostValue();
        // Price button text: sold-out label, store price for in-app goods, or in-game cost; the
        // in-app and sold-out cases hide the cost image.
        if (isSoldOut)
        {
            m_ImagePrice.gameObject.SetActive(false);
            m_TextPrice.text = string.Empty;
            m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SOLD_OUT);

        }
        else if (Datatable.Inst.dtInapp.ContainsKey(m_GoodsData.InappID))
        {
            m_ImagePrice.gameObject.SetActive(false);
            m_TextPrice.text = string.Empty;

            // In-app goods whose store information is flagged invalid show an error label and are
            // grayed instead of showing a price.
            if (Datatable.Inst.IsInvalidGoodsInfo(m_GoodsData.ID))
            {
                m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_INVALID_MARKET_INFO);
                m_GrayScaleGroup.SetActive(true);
            }
            else
            {
                string tmpPriceText = PlatformManager.Inst.GetInappDisplayPrice(m_GoodsData.ID);
                m_TextButton.text = tmpPriceText;
            }
        }
        else
        {
            m_TextButton.text = string.Empty;
            // A zero in-game cost swaps the purchase button for the free button.
            if (costValue == 0)
            {
                m_FreeButton.SetActive(true);
                m_PurchaseButton.SetActive(false);
            }
            else
            { 
                m_ImagePrice.gameObject.SetActive(true);
                // The cost linker's enabled flag is only true when the goods is unlocked here,
                // since isSoldOut is already false in this branch.
                m_CostLinkerCost.SetEnableAndEnoughCostType(m_GoodsData.CostItemID, !isSoldOut & isFitMainQuest, costValue, (BUFF_EVENT)m_GoodsData.BuffEventID);
            }
        }

        // This pass runs after the price logic on purpose, so daily and goal goods can replace the
        // purchase button with the free button and its text.
        switch ((PURCHASE_TYPE)m_GoodsData.Type)
        {
            case PURCHASE_TYPE.DAILY:
                {
                    switch(Datatable.Inst.GetDailyGoodsCondition(m_GoodsData.ID))
                    {
                        // A daily goods that has not been bought keeps the purchase button from
                        // the price pass.
                        case DailyGoodsState.NotPurchased:
                        {
                                
                        }
                        break;
                        case DailyGoodsState.AvailableReward:
                        {
                            m_FreeButton.SetActive(true);
                            m_PurchaseButton.SetActive(false);
                            m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_REWARD);
                        }
                        break;
                        // Already collected today and expired-unclaimed both show the free button
                        // grayed, with different labels.
                        case DailyGoodsState.DailyCoolTimeLimit:
                        {                            
                            m_GrayScaleGroupFreeBtn.SetActive(true);
                            m_FreeButton.SetActive(true);
                            m_PurchaseButton.SetActive(false);
                            m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_ALREADY_RECEIVE_REWARD);
                        }
                        break;
                        case DailyGoodsState.ExpiredReward:
                        {
                            //오늘 안 받은 경우
                           m_GrayScaleGroupFreeBtn.SetActive(true);
                           m_FreeButton.SetActive(true);
                           m_PurchaseButton.SetActive(false);

                           m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_EXPIRED_REWARD_REWARD);
                        }
                        break;
                    }
                }
                break;
            case PURCHASE_TYPE.GOAL:
                {
                    // A goal goods with a purchase log shows the free button: grayed "OK" once the
                    // goal is complete, otherwise a claim label; without a log the price button
                    // stays.
                    if (AccountDataStore.instance.goodsLogs.ContainsKey(m_GoodsData.ID))
                    {
                        m_FreeButton.SetActive(true);
                        m_PurchaseButton.SetActive(false);

                        if (Datatable.Inst.IsCompleteGoodsGoal(m_GoodsData.ID))
                        {
                            m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_OK);
                            m_GrayScaleGroupFreeBtn.SetActive(true);
                        }
                        else
                        {
                            m_TextFreeBtn.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_REWARD);
                        }
                    }
                }
                break;
        }

        // The unlock text is formatted with the name of the leader monster of the required main
        // quest.
        if (!isFitMainQuest)
        {
            m_ObjLock.SetActive(true);
            m_TextLock.text = AL.Util.StringFormat(m_GoodsData.UnlockText, Datatable.Inst.GetMainQuestLeaderMonsterName(m_GoodsData.MainQuestID));
        }

        switch ((PURCHASE_TYPE)m_GoodsData.Type)
        {
            case PURCHASE_TYPE.FREE_TREASURE:
                {
                    // While the free treasure feature is locked, the entry is grayed and its lock
                    // text replaces any earlier one.
                    if (Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.FREE_TREASURE))
                    {
                        int remainCount = AccountDataStore.instance.GetFreeTreasureBoxCount();
                        int maxCount = Datatable.Inst.settingData.FreeTreasureMaxStock;
                        // The countdown to the next free box only runs while stock is below the
                        // maximum, e.g. 2 / 3 shows a timer and 3 / 3 does not.
                        bool isMaxReward = (remainCount >= maxCount);

                        m_ObjLimitSale.SetActive(true);
                        m_TextBuyCount.gameObject.SetActive(true);
                        m_TextBuyCount.text = AL.Util.StringFormat("{0} / {1}", remainCount, maxCount);
                        
                        if(isMaxReward == false)
                        {
                            // On timer end the account store checks the box count and then redraws
                            // through CheckFreeTreasureBox.
                            m_TimeLeftText.timeEndAction = CheckFreeTreasureBox;
                            m_TimeLeftText.SetServerEndTime(AccountDataStore.instance.user.freeTreasureEndTime);
                            m_TimeLeftText.gameObject.SetActive(true);
                        }
                        
                        // Graying here overrides the earlier sold-out and quest graying for this
                        // type.
                        m_GrayScaleGroup.SetActive(remainCount <= 0);
                    }
                    else
                    {
                        m_GrayScaleGroup.SetActive(true);
                        m_ObjLock.SetActive(true);
                        m_TextLock.text = Datatable.Inst.GetUnlockContentsLevelString(UNLOCK_CONTENTS.FREE_TREASURE);
                    }
                }
                break;

            case PURCHASE_TYPE.DAILY:
                {
                    m_ObjDailySale.SetActive(true);

                    // The next claim time is shown as a countdown only when it is positive, and
                    // the entry redraws when it runs out.
                    if(Datatable.Inst.GetDailyGoodsNextGetTime(m_GoodsData.ID) > 0)
                    {
                        m_DailyTimeLeftText.gameObject.SetActive(true);
                        m_DailyTimeLeftText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
                        m_DailyTimeLeftText.SetServerEndTime(Datatable.Inst.GetDailyGoodsNextGetTime(m_GoodsData.ID));
                        m_DailyTimeLeftText.timeEndAction = this.UpdateUI;
                    }

                    if (Datatable.Inst.GetDailyGoodsRemainCount(m_GoodsData.ID) > 0)
                    {
                        m_TextDailyRemainCount.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_REMAIN_DAY_COUNT, Datatable.Inst.GetDailyGoodsRemainCount(m_GoodsData.ID));
                    }
                }
                break;

            case PURCHASE_TYPE.GOAL:
                break;

            default:
                {
                    // Buy limits are shown only for unlocked goods with a positive MaxBuyCount, as
                    // "remaining / max".
                    if (isFitMainQuest && m_GoodsData.MaxBuyCount > 0)
                    {
                        m_ObjLimitSale.SetActive(true);
                        m_TextBuyCount.gameObject.SetActive(true);
                        m_TextBuyCount.text = AL.Util.StringFormat("{0} / {1}", m_GoodsData.GetGoodsRemainBuyCount(), m_GoodsData.MaxBuyCount);

						if (m_GoodsData.IsCoolTimeGoods())
						{
                            // A sold-out cooldown goods counts down to the time stored in its
                            // purchase log and redraws when it ends.
                            if (m_GoodsData.IsGoodsSoldOut())
                            {
                                m_TimeLeftText.SetTextFormat(Datatable.Inst.GetUIText(UITextEnum.COMMON_FORMAT_TIME_LEFT_0));
                                m_TimeLeftText.SetServerEndTime(AccountDataStore.instance.goodsLogs[m_GoodsData.ID].time);
                                m_TimeLeftText.gameObject.SetActive(true);
                                m_TimeLeftText.timeEndAction = this.UpdateUI;
                            }
                            else
                            {
                                // Monthly reset goods show a monthly limit text; other cooldown
                                // goods format the cooldown length into the limit text.
                                if (m_GoodsData.BuyCountInitType == (int)PURCHASE_COOLTIME_TYPE.MONTHLY)
                                {
                                    m_TextLimitBuyCount.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_COOLTIME_LIMIT_MONTHLY, m_GoodsData.MaxBuyCount);
                                }
                                else
                                {
                                    string timeString = Giant.Util.GetFormattedTimeSingle(m_GoodsData.MaxBuyCoolTime, fontSize: m_TextLimitBuyCount.fontSize);
                                    m_TextLimitBuyCount.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_COOLTIME_LIMIT, timeString, m_GoodsData.MaxBuyCount);
                                }
                                m_TextLimitBuyCount.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            m_TextLimitBuyCount.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_REMAIN_BUYCOUNT, m_GoodsData.GetGoodsRemainBuyCount());
                            m_TextLimitBuyCount.gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }

        // The description only shows when no lock text was set, so the unlock requirement takes
        // the place of the description.
        if (string.IsNullOrEmpty(m_TextLock.text))
        {
            m_TextDesc.text = m_GoodsData.DescText;
        }

        Giant.Util.SetNotiImage(m_GoodsData.GetGoodsNoti(), m_ImageNoti, m_IconNotiSpriteSet);
    }

    private void CheckFreeTreasureBox()
    {
        // Redraws through the account store's callback, so the entry updates once the free box
        // count has been refreshed.
        AccountDataStore.instance.CheckFreeTreasureBox(UpdateUI);
    }

    public void OnClickBtnPurchase()
    {
        // Goods tied to a buff event ignore the click until the cost linker reports the buff event
        // as checked.
        if (m_GoodsData.BuffEventID != 0 && !m_CostLinkerCost.IsCheckBuffEvent)
            return;

        _onClickDelegate.Invoke(this, m_GoodsData.ID);
    }

    public void PlayItemAcquireEffect()
    {
        AccountDataStore.instance.ShowRewardMsg();
    }
}
