/*
 * Shows the result of an enchant that used several material cores: one result row per material,
 * the base core, bonus rate, cost and stat changes. Rows play their show animation one after
 * another through a completion callback, up to a configured count. Any rows beyond that count
 * appear at once. Skip starts all remaining animations together. When the sequence ends, the base
 * core and stat panel switch from the before data to the after data and the result info is
 * revealed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreEnchantResultPopup : PopupUI
{
    [SerializeField] private GameObject m_CoreListItemPrefab;

    [SerializeField] private Transform m_CoreListItemParent;
    [SerializeField] private CoreEnchantResultListItem m_CoreEnchantListItemPrefab;
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private Transform m_BGImageTransform;
    [SerializeField] private STText m_CoreNameText;
    [SerializeField] private UICostLinker m_CostLinker;
    [SerializeField] private STButton m_SkipButton;
    [SerializeField] private GameObject m_ResultInfoObject;
    [SerializeField] private STText m_BonusRateText;
    [SerializeField] private STGauge m_BonusRateGauge;
    [SerializeField] private GameObject m_StatInfoPrefab;
    [SerializeField] private Transform m_StatInfoParentTransform;
    [SerializeField] private GameObject m_BGIconItemPrefab;
    [SerializeField] private Transform m_BGIconParentTransform;

    /// <summary>
    /// Upper limit on how many rows animate in sequence; later rows are shown without animation.
    /// </summary>
    [SerializeField] private int m_ShowAnimationItemCount;

    private CoreListItem m_BaseCoreListItem;
    private List<CoreEnchantResultListItem> m_ResultListItems = new List<CoreEnchantResultListItem>();
    private CoreEnchantResultPopupData m_PopupData;
    /// <summary>
    /// Counts completed row animations; it is both the next row to start and the test for when the
    /// sequence is finished.
    /// </summary>
    private int m_CurrentPlayIndex = 0;
    private int m_PlayAnimationCount = 0;
    private bool m_IsSkip = false;
    private StatChangeInfoItem m_StatInfoItem = null;

    protected override void Awake()
    {
        base.Awake();
        // One background icon is built per material slot, once for the popup's lifetime, sized by
        // CoreMaxEnchantMaterial.
        for (var index = 0; index < Datatable.Inst.settingData.CoreMaxEnchantMaterial; index++)
        {
            Giant.Util.MakeItem<GameObject>(m_BGIconItemPrefab, m_BGIconParentTransform, false);
        }
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values != null)
        {
            ShowPopup((CoreEnchantResultPopupData)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    public void OnClickSkipButton()
    {
        m_IsSkip = true;
        ShowAllAnimation();
    }

    public void OnClickHideButton()
    {
        Hide();
    }

    private void ShowPopup(CoreEnchantResultPopupData data)
    {
        m_PopupData = data;

        if (m_BaseCoreListItem == null)
        {
            // The base core item is taken from the pool on the first show and reused on every
            // later show.
            m_BaseCoreListItem = GameObjectPool.Pop(m_CoreListItemPrefab, false, m_CoreListItemParent, false).GetComponent<CoreListItem>();;
        }

        m_CoreNameText.text = m_PopupData.beforeBaseData.name;
        m_CoreNameText.color = m_PopupData.beforeBaseData.rankColor;
        m_BaseCoreListItem.SetData(m_PopupData.beforeBaseData);
        m_ResultInfoObject.SetActive(false);
        // The bonus rate already shows the after-enchant value while the base core still shows the
        // before data.
        m_BonusRateText.text = AL.Util.StringFormat("{0}%", m_PopupData.afterBaseData.enchantBonusRateString);
        m_BonusRateGauge.fillAmount = m_PopupData.afterBaseData.enchantBonusRate;
        m_CostLinker.SetCostTypeAndValue(m_PopupData.idCostItem, m_PopupData.totalCostValue);
            
        m_ResultListItems.Clear();
        m_ScrollRect.Clear();
        // isFailEnchants sets the row count; materialCoreDatas, idCostItems and costValues are
        // read at the same index, so all four must be at least as long.
        m_ScrollRect.AddRange(m_PopupData.isFailEnchants.Length, (index) =>
        {
            var item = m_ScrollRect.GetReuseItem<CoreEnchantResultListItem>(m_CoreEnchantListItemPrefab).SetData(m_PopupData.afterBaseData,
                                                                                                                 m_PopupData.materialCoreDatas[index],
                                                                                                                 m_PopupData.idCostItems[index],
                                                                                                                 m_PopupData.costValues[index],
                                                                                                                 m_PopupData.isFailEnchants[index]);
            m_ResultListItems.Add(item);
            return item;
        });

        m_IsSkip = false;
        // The smaller of the configured limit and the result count: with a limit of 5 and 8
        // results, rows 0 to 4 animate and rows 5 to 7 are shown immediately at the end.
        m_PlayAnimationCount = m_ShowAnimationItemCount < m_PopupData.isFailEnchants.Length ? m_ShowAnimationItemCount : m_PopupData.isFailEnchants.Length;
        m_CurrentPlayIndex = 0;
        ShowAnimation();
        m_SkipButton.gameObject.SetActive(true);

        InitStatInfo();
        // Until the animations finish, the stat panel shows only the before data in its default
        // form.
        m_StatInfoItem.SetAfterMarkDefaultInfo(data.beforeBaseData);
        CompleteShowAnimation();
    }

    private void ShowAnimation()
    {
        if (m_PlayAnimationCount <= m_CurrentPlayIndex)
        {
            return;
        }

        m_ResultListItems[m_CurrentPlayIndex].ShowAnimation(CheckEndAnimation);
    }

    private void ShowAllAnimation()
    {
        for (var index = 0; index < m_PlayAnimationCount; index++)
        {
            m_ResultListItems[index].ShowAnimation(CheckEndAnimation);
        }
    }

    /// <summary>
    /// Each completion moves the counter on. Without skip, it chains the next row's animation; once
    /// the counter reaches the animated count, the popup finishes.
    /// </summary>
    private void CheckEndAnimation()
    {
        m_CurrentPlayIndex++;
        if (m_IsSkip == false)
        {
            ShowAnimation();
        }

        if (m_PlayAnimationCount > m_CurrentPlayIndex)
        {
            return;
        }

        EndAnimation();
    }

    private void EndAnimation()
    {
        // These rows were never animated, so they are shown directly here.
        for (var index = m_PlayAnimationCount; index < m_PopupData.isFailEnchants.Length; index++)
        {
            m_ResultListItems[index].ShowImmediate();
        }

        // The base item, stat panel and tutorial trigger all switch to after-enchant state only at
        // this point.
        m_BaseCoreListItem.SetData(m_PopupData.afterBaseData);
        InitStatInfo();
        m_StatInfoItem.SetData(m_PopupData.beforeBaseData, m_PopupData.afterBaseData);
        m_ResultInfoObject.SetActive(true);
        m_SkipButton.gameObject.SetActive(false);
        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.CORE_MAX_ENCHANT);
    }


    private void InitStatInfo()
    {
        if (m_StatInfoItem == null)
        {
            m_StatInfoItem = GameObjectPool.Pop(m_StatInfoPrefab, false, m_StatInfoParentTransform, false).GetComponent<StatChangeInfoItem>();
        }
    }
}
