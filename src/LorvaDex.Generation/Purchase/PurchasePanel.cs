/*
 * Drives a shop screen. Opening it groups sub-category ids by category and builds one tab for each
 * visible category, in Order order. Choosing a tab fills a reusable scroll list with the goods of
 * the current category and sub-category. The static instance and the isShow flag let the static
 * Show either retarget the open panel or push a new one through the panel manager. Clicking a
 * goods entry branches on its purchase type into offerwall, paid or gacha purchase, free chest,
 * goal or daily flows. Most of those flows end by refreshing the list item and the tab
 * notification marks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using STExtensions;

public class PurchasePanel : Panel
{
    /// <summary>
    /// Assigned in Awake; the static Show reaches the live panel only through this reference.
    /// </summary>
    private static PurchasePanel m_Inst;

    /// <summary>
    /// Set true only once ShowPopupRoutine has drawn a category, and reset in HidePanel, so static
    /// Show retargets the open panel only after a category is on screen.
    /// </summary>
    public static bool isShow = false;

    #region 에디터 연결
    [SerializeField] private GotchaBoxDetailPopup       m_DetailPopupPrefab;
    [SerializeField] private RewardResultPopup          m_RewardResultPopupPrefab;

    [SerializeField] private GameObject                 m_TabItemPref;
    [SerializeField] private PurchaseListItem           m_PurchaseItemPref;  
    [SerializeField] private PurchaseGoalRewardPopup    m_PurchaseGoalRewardPopupPrefab;
    [SerializeField] private PurchaseTabButtonGroup     m_TabButtonGroup;
    [SerializeField] private STScrollRect               m_ScrollRect;
    [SerializeField] private PurchaseRaceBoxPageHandler m_PurchaseRaceBoxPageHandler;
    [SerializeField] private RewardResultListPopup      m_RewardResultListPopupPrefab;
    [SerializeField] private RectTransform              m_DetailLayoutGroup;
    [SerializeField] private STScrollRect               m_SubTabScroll;
    [SerializeField] private PurchaseSubTabItem         m_SubTabItemPrefab;
    [SerializeField] private PurchaseSubTabButtonGroup  m_SubTabButtonGroup;
    [SerializeField] private GameObject                 m_GotchaPercentageBtn;
    #endregion

    private PURCHASE_GROUP m_CurrentCategory;
    /// <summary>
    /// Selected sub-category id per category. Init seeds every category that has sub-categories
    /// with its first id, and UpdateUI reads it with the indexer only for those categories.
    /// </summary>
    private Dictionary<PURCHASE_GROUP, int> m_CurrentSubCategory = new Dictionary<PURCHASE_GROUP, int>();
    List<PurchaseTabItem> m_TabItems = new List<PurchaseTabItem>();
    List<PurchaseSubTabItem> m_SubTabItems = new List<PurchaseSubTabItem>();
    /// <summary>
    /// Sub-category ids grouped by their CategoryID. UpdateUI sorts a group ascending in place
    /// before building its sub tabs.
    /// </summary>
    Dictionary<PURCHASE_GROUP, List<int> > m_SubCategoryData = new Dictionary<PURCHASE_GROUP, List<int> >();

 

    #region State

    /// <summary>
    /// With the panel live, a positive subCategory highlights the tab without firing its callback,
    /// stores the selection and redraws. Zero or -1 instead touches the tab, which goes through
    /// TouchTabButtonCB and ShowPopupRoutine, so reselecting the current category does nothing. A
    /// fresh panel gets only the category, so ShowPanel takes its tab-touch path.
    /// </summary>
    public static void Show(PURCHASE_GROUP type, int subCategory = -1)
    {
        if(isShow && m_Inst != null)
        {
            int index = m_Inst.m_TabItems.FindIndex((i)=> i.IdPurchaseCategory == ((int)type));

            if(subCategory > 0)
            {
                m_Inst.m_TabButtonGroup.UpdateSelectTabButtonUI(index);
                m_Inst.m_CurrentCategory = type;
                m_Inst.m_CurrentSubCategory[type] = subCategory;
                m_Inst.UpdateUI();
            }
            else
            {
                 m_Inst.m_TabButtonGroup.OnTouchTabButton(index);
            }
        }
        else
        {
            PanelManager.inst.PushPanel(PanelType.Purchase, false, type);
        }
    }
    #endregion
    //----------------------------------------------------------------------
    #region Event_delegate(Button, Check, Animation)
    protected override void Awake()
    {
        base.Awake();
        m_Inst = this;
    }

    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so buff changes redraw the list only while the
        // panel is active and a disabled panel is never called back.
        AccountDataStore.instance.updateBuffEventDelegate += UpdateUI;
    }

    void OnDisable()
    {
        AccountDataStore.instance.updateBuffEventDelegate -= UpdateUI;
    }

    #endregion
    //----------------------------------------------------------------------
    protected override void Show(params object[] values)
    {
        ShowPanel(values);
    }
    //----------------------------------------------------------------------

    protected override void Hide(params object[] values)
    {
        HidePanel();
    }

    //----------------------------------------------------------------------
    //Button Events
    public void TouchTabButtonCB(int index)
    {
        // Only the upper bound is checked; index is the position in m_TabItems, which matches the
        // order tabs were added in Init.
        if(m_TabItems.Count > index)
        {
            ShowPopupRoutine((PURCHASE_GROUP)m_TabItems[index].IdPurchaseCategory);    
        }
    }

    void TouchSubTabButtonCB(int index)
    {
        // Categories that never appeared in the sub-category table have no key, so the touch is
        // ignored for them.
        if(!m_CurrentSubCategory.ContainsKey(m_CurrentCategory))
            return;
            
        // Stores the sub-category id of the touched tab, not its index, because UpdateUI matches
        // tabs by id.
        m_CurrentSubCategory[m_CurrentCategory] = m_SubTabItems[index].IdPurchaseSubCategory;
        UpdateUI();
    }

    public void OnClickTermsButton()
    {
        Giant.Util.OpenTermsURL();
    }

    /// <summary>
    /// Resetting the category to ENDINDEX makes the next tab touch differ from the current
    /// category, so ShowPopupRoutine does not skip the first draw.
    /// </summary>
    private void Init()
    {
        m_CurrentCategory = PURCHASE_GROUP.ENDINDEX;
        m_SubCategoryData.Clear();

        var iter = Datatable.Inst.dtPurchaseSubCategory.GetEnumerator();
        while(iter.MoveNext())
        {
            var subCategoryData = iter.Current.Value as Datatable.PurchaseSubCategory;
            var purChaseCategory = (PURCHASE_GROUP)subCategoryData.CategoryID;
            if(!m_SubCategoryData.ContainsKey(purChaseCategory))
                m_SubCategoryData[purChaseCategory] = new List<int>();

            m_SubCategoryData[purChaseCategory].Add(subCategoryData.Key);
        }

        var iter2 = m_SubCategoryData.GetEnumerator();
        while(iter2.MoveNext())
        {
            // Every list was created just before an Add, so First cannot fail. The default is the
            // first id in table enumeration order, not the smallest.
            m_CurrentSubCategory[iter2.Current.Key] = iter2.Current.Value.First();
        }

        var sortedDatatables = Datatable.Inst.dtPurchaseCategory.Values.ToList();
        // Tabs follow ascending Order. List.Sort is unstable, so categories with equal Order have
        // no fixed relative position.
        sortedDatatables.Sort((Datatable.PurchaseCategory item1, Datatable.PurchaseCategory item2)=>
        {
            return item1.Order.CompareTo(item2.Order);
        });

        var categoryDataIter = sortedDatatables.GetEnumerator();
        while(categoryDataIter.MoveNext())
        {
            // Only categories with IsVisible equal to 1 get a pooled tab. HidePanel pushes these
            // back to the pool.
            if(categoryDataIter.Current.IsVisible == 1)
            {
                var button = GameObjectPool.Pop(m_TabItemPref, false, m_TabButtonGroup.transform, false).GetComponent<PurchaseTabItem>();
                m_TabItems.Add(button);
                m_TabButtonGroup.AddPurchaseTabItem(button, categoryDataIter.Current);
            }
        }
        m_TabButtonGroup.Init(TouchTabButtonCB);
        m_SubTabButtonGroup.Init(TouchSubTabButtonCB);
    }


    /// <summary>
    /// args[0] is the category and the optional args[1] is a sub-category id. Empty args return
    /// before any sound, init or show animation.
    /// </summary>
    private void ShowPanel(params object[] args)
    {
        if(args == null || args.Length < 1)
            return;

        SoundManager.instance.PlayEffect(SoundEffect.ShowMerchant);

        System.Action initAction = () =>
        {
            Init();

            // Unboxing the boxed enum straight to int is allowed because int is its underlying
            // type. FindIndex gives -1 when the category has no visible tab.
            int index = m_TabItems.FindIndex((i) => i.IdPurchaseCategory == ((int)args[0]));
            if(args.Length > 1 && args[1] != null)
            {
                // An explicit sub-category sets state directly and redraws. Otherwise the tab
                // touch path selects the category and uses the stored default sub-category.
                m_TabButtonGroup.UpdateSelectTabButtonUI(index);
                m_CurrentCategory = (PURCHASE_GROUP)args[0];
                m_CurrentSubCategory[(PURCHASE_GROUP)args[0]] = (int)args[1];
                UpdateUI();
            }
            else
            {
                m_TabButtonGroup.OnTouchTabButton(index);
            }

            RefreshMarketData();
            CompleteShowAnimation();
        };
        
        // When IAP is not ready, the market connection is attempted first. Init runs on either
        // outcome and is only delayed until the connect callback returns.
        if(PlatformManager.Inst.IsIAPInit() == false)
        {
            PlatformManager.Inst.ConnectMarket((bool success)=>
            {
                if(success == true)
                    initAction();
                else
                    initAction();
            });
        }
        else
            initAction();
    }

    /// <summary>
    /// Skipped while a tutorial plays. Otherwise, after restoring owned in-app purchases, it may
    /// show one CRM popup and advance CurrentCrmID to that popup's id, so each refresh moves at
    /// most one step along the CRM chain.
    /// </summary>
    private void RefreshMarketData()
    {
        System.Action CrmAction = ()=>
        {
            var nextCrmPopupId = Datatable.Inst.GetNextCrmPopupID(AccountDataStore.instance.CurrentCrmID);
            if(PlatformManager.Inst.IsIAPInit() == true && Datatable.Inst.GetNextCrmPopupID(nextCrmPopupId) > 0)
            {
                GlobalOverlayPopupManager.Inst.ShowPurchaseCrmPopup(nextCrmPopupId);
                AccountDataStore.instance.CurrentCrmID = nextCrmPopupId;
            }
        };

        if(UITutorialEventManager.instance.IsPlaying())
            return;

        //보유중인 인앱이 있다면 사이클 갱신 및 CRM 처리
        GameManager.Inst.RestoreInappPurchase(()=>
        {
            CrmAction();
        });
    }

    /// <summary>
    /// Returns tab objects to the pool and clears the list, so the next ShowPanel can rebuild tabs
    /// without duplicates. Clearing isShow makes static Show push a new panel.
    /// </summary>
    private void HidePanel()
    {
        m_CurrentCategory = PURCHASE_GROUP.ENDINDEX;
    
        foreach(var item in m_TabItems)
        {
            GameObjectPool.Push(item.gameObject);
        }
        m_TabItems.Clear();

        isShow = false;

        CompleteHideAnimation();
    }

    /// <summary>
    /// Reselecting the shown category returns early and avoids rebuilding the list.
    /// </summary>
    private void ShowPopupRoutine(PURCHASE_GROUP _type)
    {
        if (_type == m_CurrentCategory)
            return;

        m_CurrentCategory = _type;
        isShow = true;

        UpdateUI();
    }

    public void OnClickBtnGotchaPercentage()
    {
        Giant.Util.OpenLootBoxURL();
    }

    private void OnClickGoods(PurchaseListItem listItem, int idGoods)
    {
        var goodsData = Datatable.Inst.dtGoods[idGoods];

        if(Datatable.Inst.IsInvalidGoodsInfo(idGoods))
        {
            //연결불가 + 메세지
            UITextEnum reasonUITextEnum = UITextEnum.PURCHASE_ERROR_MARKET_DISCONNECTED_AOS;

            SystemPopupManager.Inst.ShowTitleOneButtonPopup(UITextEnum.PURCHASE_INVALID_MARKET_INFO, reasonUITextEnum);
            return;
        }
     
        // Goods with zero cost and no in-app id are checked for sold out and main-quest fit before
        // dispatch. Priced goods reach the switch without these checks.
        if(goodsData.CostValue() == 0 && goodsData.InappID == 0)
        {
            if(goodsData.IsGoodsSoldOut() == true)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                return;    
            }
            else if(goodsData.IsGoodsFitMainQuest() == false)
            {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                return;
            }
        }  

       
        switch((PURCHASE_TYPE)goodsData.Type)
        {
            case PURCHASE_TYPE.OFFERWALL:
            {
                PlatformManager.Inst.ShowOfferwall();                 
            }
            break;

            case PURCHASE_TYPE.CASH:
            case PURCHASE_TYPE.GOLD:
            case PURCHASE_TYPE.GOTCHA: 
            {
                System.Action func = ()=>
                {
                    //가챠 구매
                    PurchaseGotcha(listItem, idGoods);
                };
                

                // Free non-in-app goods buy at once. Anything with a cost or an in-app id first
                // opens the detail popup, which runs func as its confirm action.
                if(goodsData.CostValue() == 0 && goodsData.InappID <= 0)
                {
                    //자동 완성 결과창은 제거
                    func();
                }
                else
                {
                    //CASH, INAPP, GOLD의 경우에만 상세팝업이 켜져있는 상황에서 결과창 처리
                    GlobalOverlayPopupManager.Inst.ShowPopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab, goodsData, func);
                }
            }
            break;

            case PURCHASE_TYPE.FREE_TREASURE:
            {
                // The chest is claimed on the server only when a free box remains. The result
                // popup refreshes the item and tab marks once it is shown.
                if(AccountDataStore.instance.GetFreeTreasureBoxCount() > 0)
                {
                    GiantHandler.Inst
                    .doTakeFreeTreasureChest()
                    .SetSuccessAction(()=>
                    {
                        GlobalPopupManager.Inst.ShowPopup<RewardResultPopup>
                        (m_RewardResultPopupPrefab, RewardResultPopupType.GotchaBox, idGoods)
                        .SetShowPopupAction(()=>
                        {
                            AccountDataStore.instance.GetFreeTreasureBoxCount();
                            
                            listItem.UpdateUI();
                            m_TabButtonGroup.UpdateTapNoti();
                        });
                    });
                }
                else
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                }
            }
            break;

            case PURCHASE_TYPE.GOAL:
            {
                // Handed to the goal popup so the item and both tab groups update after a goal
                // reward is taken.
                System.Action refreshFunc = ()=>
                {
                    listItem.UpdateUI();
                    m_TabButtonGroup.UpdateTapNoti();
                    m_SubTabButtonGroup.UpdateTapNoti();
                };
                
                GlobalPopupManager.Inst.ShowPopup<PurchaseGoalRewardPopup>(m_PurchaseGoalRewardPopupPrefab, idGoods ,refreshFunc);                
            }
            break;

            case PURCHASE_TYPE.DAILY:
            {
                // The daily state decides between claim, cooldown message, expired message and
                // first purchase.
                var dailyState = Datatable.Inst.GetDailyGoodsCondition(idGoods);
                switch(dailyState)
                {
                    case DailyGoodsState.AvailableReward:
                    {
                        GiantHandler.Inst
                        .doClaimDaily(idGoods)
                        .SetSuccessAction(()=>
                        {
                            // When ByMailUnit is 0 the reward is shown in a result list. Otherwise
                            // a postbox notice appears and the refresh waits for its OK button.
                            if(goodsData.ByMailUnit == 0)
                            {
                                //보상 결과창
                                GlobalPopupManager.Inst.ShowPopup<RewardResultListPopup>(m_RewardResultListPopupPrefab, RewardResultPopupType.Purchase, idGoods)
                                .SetShowPopupAction(()=>
                                {
                                    listItem.UpdateUI();
                                    m_TabButtonGroup.UpdateTapNoti();
                                    m_SubTabButtonGroup.UpdateTapNoti();
                                });   
                            }
                            else
                            {
                                //메일로 별도 처리 됨
                                SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.PURCHASE_SEND_POSTBOX, UITextEnum.COMMON_OK)
                                .SetClickButtonAction(() => 
                                {
                                    listItem.UpdateUI();
                                    m_TabButtonGroup.UpdateTapNoti();
                                    m_SubTabButtonGroup.UpdateTapNoti();
                                });    
                            }
                        });
                    }      
                    break;
                    case DailyGoodsState.DailyCoolTimeLimit:
                    {
                        GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_ALREADY_RECEIVE_DAILY_REWARD));
                    }
                    break;
                    case DailyGoodsState.ExpiredReward:
                    {
                        GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_EXPIRED_REWARD));
                    }
                    break;
                    case DailyGoodsState.NotPurchased:
                    {
                        // First purchase of a daily good runs from the detail popup's confirm. A
                        // failed purchase shows nothing here. On success the OK button closes the
                        // detail popup and refreshes.
                        System.Action func = ()=>
                        {
                            GameManager.Inst.Purchase(idGoods, listItem.isBuffFlag, successCB : (bool success) =>
                            {
                                if(success == true)
                                {
                                    // ByMail selects which completion text is shown: 0 gives the
                                    // in-app complete text, anything else the postbox text.
                                    UITextEnum completeText = (goodsData.ByMail == 0) ? UITextEnum.PURCHASE_INAPP_COMPLETE : UITextEnum.PURCHASE_SEND_POSTBOX;
                                    SystemPopupManager.Inst.ShowOneButtonPopup(completeText, UITextEnum.COMMON_OK)
                                    .SetClickButtonAction(()=>
                                    {
                                        //상세팝업 닫아줌
                                        GlobalOverlayPopupManager.Inst.HidePopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab);

                                        listItem.UpdateUI();
                                        m_TabButtonGroup.UpdateTapNoti();
                                        m_SubTabButtonGroup.UpdateTapNoti();
                                    });
                                }
                            });
                        };

                        //상세팝업
                        GlobalOverlayPopupManager.Inst.ShowPopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab, goodsData, func);
                    }
                    break;
                }
            }
            break;
        }
    }

    /// <summary>
    /// After a successful purchase, the result popup's repurchase button reopens the detail popup.
    /// Its confirm re-checks sold out and main-quest fit, then calls this method again, so repeat
    /// buys chain through popups rather than loops.
    /// </summary>
    private void PurchaseGotcha(PurchaseListItem listItem, int idGoods)
    {
        var goodsData = Datatable.Inst.dtGoods[idGoods];

        if(4002 == idGoods)
            AccountDataStore.instance.goodsLogs.ContainsKey(idGoods);
        
        System.Action OnShowResultPopup = () =>
        {
            // Lets the result popup enable its repurchase control only while the goods are not
            // sold out.
            System.Func<bool> isEnableFunc = () =>
            {
                return !goodsData.IsGoodsSoldOut();
            };

            System.Action onClickPurchaseAction = ()=>
            {
                if(goodsData.IsGoodsSoldOut() == true)
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                    return;    
                }
                else if(goodsData.IsGoodsFitMainQuest() == false)
                {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
                    return;
                }

                PurchaseGotcha(listItem, idGoods);
            };

            System.Action purchaseDetailPopup = ()=>
            {
                //상세팝업
                GlobalOverlayPopupManager.Inst.ShowPopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab, goodsData, onClickPurchaseAction);
            };

            // Closes the detail popup and redraws with isPurchased true, so the list keeps its
            // scroll position after the result is shown.
            System.Action finishShowAction = () =>
            {
                GlobalOverlayPopupManager.Inst.HidePopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab); 
                UpdateUI(true);
                m_TabButtonGroup.UpdateTapNoti();
            };

            //보상 결과창
            if(goodsData.ByMail == 0)
            {
                // Hiding any earlier result popup first lets a repeat purchase replace the
                // previous result instead of stacking on it.
                GlobalPopupManager.Inst.HidePopup<RewardResultPopup>(m_RewardResultPopupPrefab);
                GlobalPopupManager.Inst.ShowPopup<RewardResultPopup>(m_RewardResultPopupPrefab, RewardResultPopupType.GotchaBox, idGoods, isEnableFunc, purchaseDetailPopup)
                .SetShowPopupAction(finishShowAction);
                
            }
            else
            {
                //메일로 별도 처리 됨
                SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_SEND_POSTBOX, goodsData.Name))
                .SetClickButtonAction(() => 
                {
                    GlobalOverlayPopupManager.Inst.HidePopup<GotchaBoxDetailPopup>(m_DetailPopupPrefab); 
                    UpdateUI(true);

                    // Only the mail path checks the gacha purchase-count tutorial trigger.
                    UITutorialEventManager.instance.CheckTriggers(EVENT_TRIGGER.BUY_COUNT_GOTCHA);
                });
            }            
        };

        // A failed purchase returns silently and shows no result popup.
        GameManager.Inst.Purchase(goodsData.ID, listItem.isBuffFlag, successCB : (bool success) =>
        {
            if(success == false)
            {
                return;
            }

            OnShowResultPopup.Invoke();
        });
    }

    /// <summary>
    /// The form used by the buff delegate, tab selection and sub-tab touches; it does not restore
    /// the scroll position.
    /// </summary>
    private void UpdateUI() => UpdateUI(false);

    private void UpdateUI(bool isPurchased)
    {
        // The content position is captured before Clear and reapplied at the end only for purchase
        // refreshes, so buying keeps the user's place in the list.
        var currentScrollPosition = isPurchased ? m_ScrollRect.content.anchoredPosition : Vector2.zero;

        m_ScrollRect.Clear();
        
        // The sub-tab bar appears only for two or more sub-categories. With one or none,
        // subCategory stays -1 in the general branch and goods are fetched with -1.
        bool checkSubCategory = m_SubCategoryData.ContainsKey(m_CurrentCategory) && m_SubCategoryData[m_CurrentCategory].Count >= 2;

        m_SubTabButtonGroup.gameObject.SetActive(checkSubCategory);

        // The layout is rebuilt right after toggling the sub-tab bar, so the detail area is sized
        // before items are added.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_DetailLayoutGroup);

        var categoryData = Datatable.Inst.dtPurchaseCategory[(int)m_CurrentCategory];
        {
            // Set from the category first; in the general branch a shown sub-category then
            // overrides it.
            m_GotchaPercentageBtn.SetActive(categoryData.LootBoxNotice == 1);
        }

        //지역전, 히트, 길드만 사용하는 특수 판매 그룹
        if(m_CurrentCategory == PURCHASE_GROUP.GROUP_BATTLE)
        {            
            // This category shows the page handler instead of a goods list, and its callback
            // refreshes both tab groups.
            m_PurchaseRaceBoxPageHandler.Open(()=> 
            {
                //지역전 프리뷰 컨텐츠의 경우에만 별도 처리된 갱신을 적용한다
                m_TabButtonGroup.UpdateTapNoti();
                m_SubTabButtonGroup.UpdateTapNoti();
            });          
        }
        else if(m_CurrentCategory == PURCHASE_GROUP.HIT_ITEM)
        {
            // This category takes its goods from a dedicated visible list and ignores
            // sub-categories.
            var goodsList = Datatable.Inst.GetHitItemVisibleList();
            var goodsDataIter = goodsList.GetEnumerator();
            while(goodsDataIter.MoveNext())
            {
                var item = m_ScrollRect.GetReuseItem<PurchaseListItem>(m_PurchaseItemPref);
                item.rectTransformRef.SetWidth(categoryData.Width);
                item.SetData(OnClickGoods, goodsDataIter.Current.ID);
                
                item.UpdateSize();
            }    
        }
        else//일반
        {
            int subCategory = -1;
            
            if(checkSubCategory == true)
            {
                // Sorting in place means sub tabs appear in ascending id order on every redraw.
                m_SubCategoryData[m_CurrentCategory].Sort((int itemA, int itemB )=>
                {
                    return itemA.CompareTo(itemB);
                });

                // All three sub-tab holders are cleared together so the stored items, the scroll
                // and the group stay in step before the rebuild.
                m_SubTabScroll.Clear();
                m_SubTabItems.Clear();
                m_SubTabButtonGroup.Clear();
                var subCategoryIter = m_SubCategoryData[m_CurrentCategory].GetEnumerator();
                while(subCategoryIter.MoveNext())
                {
                    var item = m_SubTabScroll.GetReuseItem<PurchaseSubTabItem>(m_SubTabItemPrefab);
                    item.SetDataEx(subCategoryIter.Current);
                    m_SubTabButtonGroup.AddTabItem(item);
                    m_SubTabItems.Add(item);
                }

                // The tab whose id matches the stored selection is highlighted through its Index.
                subCategory = m_CurrentSubCategory[m_CurrentCategory];
                var tabItemIter = m_SubTabItems.GetEnumerator();
                while(tabItemIter.MoveNext())
                {
                    if(tabItemIter.Current.IdPurchaseSubCategory == subCategory)
                    {
                        m_SubTabButtonGroup.UpdateSelectTabButtonUI(tabItemIter.Current.Index);
                    }
                }

                var subCategoryData = Datatable.Inst.dtPurchaseSubCategory[subCategory];
                m_GotchaPercentageBtn.SetActive(subCategoryData.LootBoxNotice == 1);
            }

            // A sub-category equal to the configured group-battle id opens the page handler
            // instead of a list. An unset subCategory of -1 only matches if the setting is -1.
            if(subCategory == Datatable.Inst.settingData.PurchaseSubCategoryGroupBattle)
            {
                m_PurchaseRaceBoxPageHandler.Open(()=> 
                {
                    //지역전 프리뷰 컨텐츠의 경우에만 별도 처리된 갱신을 적용한다
                    m_TabButtonGroup.UpdateTapNoti();
                    m_SubTabButtonGroup.UpdateTapNoti();
                });          
            }
            else
            {
                var goodsList = Datatable.Inst.GetVisibleGoodsList((int)m_CurrentCategory,subCategory);
                var goodsDataIter = goodsList.GetEnumerator();
                while(goodsDataIter.MoveNext())
                {
                    var item = m_ScrollRect.GetReuseItem<PurchaseListItem>(m_PurchaseItemPref);
                    // Every row takes the width configured on the current category before its data
                    // and size are set.
                    item.rectTransformRef.SetWidth(categoryData.Width);
                    item.SetData(OnClickGoods, goodsDataIter.Current.ID);
                    
                    item.UpdateSize();
                }    
            }
        }

        if(isPurchased)
        {
            // Reapplies the position captured before Clear, after all rows have been added.
            m_ScrollRect.SetContentPosition(currentScrollPosition);
        }
    }
}
