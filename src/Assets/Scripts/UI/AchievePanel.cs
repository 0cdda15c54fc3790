/*
 * Shows the achievement list one tab at a time. Each tab index maps to an achievement category,
 * and the scroll list is rebuilt from that category's table rows, filtered by the account's
 * achievement records. Show selects a tab, wires the tab group and rebuilds. Tab clicks and
 * user-data updates that carry the Achieve flag rebuild the list again. Claiming an item sends a
 * completion request, then rebuilds the list and opens a reward popup titled with the localized
 * category name. The per-tab notice objects are refreshed from the account store after every
 * rebuild.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AchievePanel : Panel
{
    [SerializeField]
    private AchieveListItem m_AchievementItemPrefab;

    [SerializeField]
    private STScrollRect m_ScrollRect;

    [SerializeField]
    private TabButtonGroup m_TabButtonGroup;

    // 0 : 일일, 1 : 주간, 2 : 캐릭터, 3 : 일반, 4 : 던전
    [SerializeField]
    private GameObject[] m_SubTabNotiObjs;

    [SerializeField]
    private RewardResultListPopup m_RewardResultListPopupPrefab;

    [SerializeField] private STRawImage m_CharacterImage;
    
    private enum TabType
    {
        Daily,
        Weekly,
        Character,
        Normal,
        Dungeon
    }

    
    /// <summary>
    /// Selected tab index. Show sets it from its first argument or to 0, and OnClickTab sets it
    /// from the tab group.
    /// </summary>
    private int m_CurrTab;
    /// <summary>
    /// Maps achievement ID to its list item for the current build. It is cleared with the scroll
    /// list on each rebuild, so it only holds rows of the selected category.
    /// </summary>
    private Dictionary<int, AchieveListItem> m_DicAchievement = new Dictionary<int, AchieveListItem>();

    /// <summary>
    /// The tab index plus one is cast to the category, so tab 0 maps to category value 1 and tab 4
    /// to value 5. The tab order must follow the category values.
    /// </summary>
    public ACHIEVE_CATEGORY CurrentCategory => (ACHIEVE_CATEGORY)(m_CurrTab + 1);

    /// <summary>
    /// The panel is subscribed only while enabled, so a hidden panel does not rebuild on user-data
    /// updates.
    /// </summary>
    private void OnEnable()
    {
        GiantHandler.Inst.updateUserDelegate += UpdateUserData;
    }
    
    private void OnDisable()
    {
        GiantHandler.Inst.updateUserDelegate -= UpdateUserData;
    }

    protected override void Show(params object[] values)
    {
        // A first argument that is not an int throws on the unboxing cast. An absent or null
        // argument opens tab 0.
        if (values.Length > 0 && values[0] != null)
        {
            m_CurrTab = (int)values[0];
        }
        else
        {
            m_CurrTab = 0;
        }
        
        // The group is wired before the tab is selected, so later clicks route to OnClickTab.
        m_TabButtonGroup.Init(OnClickTab);
        m_TabButtonGroup.UpdateSelectTabButtonUI(m_CurrTab);
        UpdateUI();
        // The NPC illustration loads only when the configured character exists and has an image
        // name. Otherwise the image is left as it was.
        if (Datatable.Inst.dtCharData.TryGetValue(Datatable.Inst.settingData.AchieveNPCCharacterID, out Datatable.CharData val) && !string.IsNullOrEmpty(val.IllustImage))
        {
            m_CharacterImage.AsyncLoadTexture(val.IllustImage);
        }
        CompleteShowAnimation();
    }

    private void UpdateUI()
    {
        UpdateUI(CurrentCategory);
    }

    protected override void Hide(params object[] values)
    {
        HidePanel();
    }

    private void HidePanel()
    {
        CompleteHideAnimation();
    }

    private void OnClickAchievementItem(int idAchievement)
    {
        // The list is rebuilt and the popup shown only on success. A failed request changes
        // nothing here.
        GiantHandler.Inst.doAchieveComplete(idAchievement).SetSuccessAction(() =>
        {
            UpdateUI();
            // 결과 보여주는 팝업
            var popup = GlobalPopupManager.Inst.ShowPopup(m_RewardResultListPopupPrefab,
                RewardResultPopupType.Achieve);

            ACHIEVE_CATEGORY category =
                (ACHIEVE_CATEGORY)Datatable.Inst.dtAchieve[idAchievement].Category;

            // Falls back to the enum name when the category has no label in CategoryUITextID.
            var achieveCategoryText = category.ToString();
            if (CategoryUITextID.ContainsKey(category))
            {
                achieveCategoryText = Datatable.Inst.GetUIText(CategoryUITextID[category]);
            }

            popup.SetTitle(Datatable.Inst.GetUIText(UITextEnum.ACHIEVE_REWARD_COMPLETE, achieveCategoryText));
        });
    }

    /// <summary>
    /// Maps each category to its tab-label text, used here only for the reward popup title.
    /// </summary>
    private static Dictionary<ACHIEVE_CATEGORY, UITextEnum> CategoryUITextID = new Dictionary<ACHIEVE_CATEGORY, UITextEnum>()
    {
        { ACHIEVE_CATEGORY.DAILY, UITextEnum.ACHIEVE_TAB_DAILY },
        { ACHIEVE_CATEGORY.WEEKLY ,UITextEnum.ACHIEVE_TAB_WEEKLY },
        {  ACHIEVE_CATEGORY.NORMAL, UITextEnum.ACHIEVE_TAB_COMMON },
        { ACHIEVE_CATEGORY.HERO, UITextEnum.ACHIEVE_TAB_CHARACTER },
        { ACHIEVE_CATEGORY.DUNGEON, UITextEnum.ACHIEVE_TAB_DUNGEON },
    };


    /// <summary>
    /// Each slot is fixed to one category in tab order (Daily, Weekly, Hero, Normal, Dungeon), so
    /// the array needs at least five entries.
    /// </summary>
    private void CheckNoti()
    {
        m_SubTabNotiObjs[0].SetActive(AccountDataStore.instance.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.DAILY));
        m_SubTabNotiObjs[1].SetActive(AccountDataStore.instance.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.WEEKLY));
        m_SubTabNotiObjs[2].SetActive(AccountDataStore.instance.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.HERO));
        m_SubTabNotiObjs[3].SetActive(AccountDataStore.instance.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.NORMAL));
        m_SubTabNotiObjs[4].SetActive(AccountDataStore.instance.IsExistAchieveRewardAble(ACHIEVE_CATEGORY.DUNGEON));
    }

    /// <summary>
    /// Refreshes the single row for AchieveID instead of rebuilding the list. A row whose
    /// achievement is complete is removed, except on the Daily and Weekly tabs, matching the filter
    /// in UpdateUI.
    /// </summary>
    private void UpdateData(int AchieveID)
    {
        var enu = m_DicAchievement.GetEnumerator();
        var data = AccountDataStore.instance.achieve[AchieveID];
        // Removals are collected and applied after the loop, because removing from the dictionary
        // while enumerating it throws.
        List<AchieveListItem> removeItem = new List<AchieveListItem>();
        while(enu.MoveNext())
        {
            AchieveListItem item = enu.Current.Value;
            if (AchieveID == item.AchievementID)
            {
                item.UpdateUI();
                if (data.isComplete && CurrentCategory != ACHIEVE_CATEGORY.DAILY && CurrentCategory != ACHIEVE_CATEGORY.WEEKLY)     
                {
                    removeItem.Add(item);
                }
            }
        }

        CheckNoti();

        for (int i = 0; i < removeItem.Count; i++)
        {
            m_DicAchievement.Remove(removeItem[i].AchievementID);
            this.m_ScrollRect.Remove(removeItem[i]);
        }
    }


    /// <summary>
    /// Clears and refills the whole list, so rows from the previous tab never remain.
    /// </summary>
    private void UpdateUI(ACHIEVE_CATEGORY category)
    {
        m_ScrollRect.Clear();
        m_DicAchievement.Clear();
        int idx = 0;
        bool bFind = false;

        List<KeyValuePair<int, Datatable.Achieve>> list = null;
        // A category with no table rows leaves list null, and the loops below then build an empty
        // list.
        if (Datatable.Inst.dtCategoryAchieves.ContainsKey(category))
        {
            list = Datatable.Inst.dtCategoryAchieves[category];
        }

        List<Datatable.Achieve> list2 = new List<Datatable.Achieve>();
        for (int i = 0; list != null && i < list.Count; ++i)
        {
            var val = list[i].Value;
            // Rows without an account record are skipped. Daily and Weekly keep completed rows,
            // while other categories drop them.
            if (AccountDataStore.instance.achieve.ContainsKey(val.ID))
            {
                if (category == ACHIEVE_CATEGORY.DAILY || category == ACHIEVE_CATEGORY.WEEKLY)
                {
                    list2.Add(val);
                }
                else
                {
                    if (!AccountDataStore.instance.achieve[val.ID].isComplete)
                    {
                        list2.Add(val);
                    }
                }
                
            }
        }

        // Orders rows as claimable first (isClear but not complete), then in-progress, then
        // completed last. For example, A complete, B claimable and C in progress gives B, C, A.
        // List.Sort is not stable, so rows of equal rank may come out in any order.
        list2.Sort((left, right) =>
        {
            Achieve leftData = null;
            Achieve rightData = null;
            AccountDataStore.instance.achieve.TryGetValue(left.ID, out leftData);
            AccountDataStore.instance.achieve.TryGetValue(right.ID, out rightData);
            bool isLeftComplete   = (leftData != null)  && leftData.isComplete;
            bool isRightComplete  = (rightData != null) && rightData.isComplete;
            bool isLeftGetReward  = (leftData != null)  && leftData.isClear(left);
            bool isRightGetReward = (rightData != null) && rightData.isClear(right);

            if (isLeftComplete)
            {
                if (isRightComplete)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (isLeftGetReward)
            {
                if (isRightGetReward)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (isRightComplete)
                {
                    return -1;
                }
                else if(isRightGetReward)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        });


        for (int i = 0; i < list2.Count; ++i)
        {
            Datatable.Achieve achieve = list2[i];
            var item = m_ScrollRect.GetReuseItem<AchieveListItem>(m_AchievementItemPrefab);
            item.SetData(achieve.ID, OnClickAchievementItem);
            // Add throws on a repeated ID, so a category's table rows must have unique IDs.
            m_DicAchievement.Add(achieve.ID, item);
            
            // Remembers the first row whose reward button is on, so the list opens scrolled to it.
            // If there is none, idx stays 0 and the list opens at the top.
            if (bFind == false)
            {
                if (item.IsRewardBtnOn())
                {
                    idx = i;
                    bFind = true;
                }
            }
        }

        CheckNoti();

        m_ScrollRect.SetContentOffset(idx, false);
    }
    
    
    private void OnClickTab(int idx)
    {
        m_CurrTab = idx;
        UpdateUI();
    }
    
    
    /// <summary>
    /// Rebuilds only when the update flags include Achieve and ignores other updates.
    /// </summary>
    private void UpdateUserData(UserDataFlag updateFlag)
    {
        if ((updateFlag & UserDataFlag.Achieve) == 0)
        {
            return;
        }

        UpdateUI();
    }
    
}
