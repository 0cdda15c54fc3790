/*
 * Stage card for giant and mastery skill stages, extra versions included. It passes the search id,
 * stage id and clear flag to a nested target card. It then shows either the clear mark or the
 * per-card rewards, limited to the number of slots. Init only hides the reward slots; SetStageData
 * sets the clear mark in both branches.
 */
using UnityEngine;
using System.Collections.Generic;
using STExtensions;

public class ExplorationStageCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    private ExplorationTargetCardItem m_TargetCardItem;
    [SerializeField]
    private STText m_TitleText;
    [SerializeField]
    private STImage m_ClearImage;
    [SerializeField]
    private List<RewardItemSlotItem> m_ItemSlotItemList;
    #endregion

    #region Property
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);
        Init();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch(category)
        {
            case EP_CATEGORY.STAGE_GIANT_SKILL:
            case EP_CATEGORY.STAGE_MASTERY_SKILL:
            case EP_CATEGORY.STAGE_GIANT_SKILL_EXTRA:
            case EP_CATEGORY.STAGE_MASTERY_SKILL_EXTRA:
            {
                SetStageData();
                break;
            }
        }
    }

    /// <summary>
    /// base.Refresh runs SetData and therefore Init, so the second SetStageData redraws the rewards
    /// over freshly hidden slots for any category.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        SetStageData();
    }
    #endregion

    #region Private Method
    void Init()
    {
        for (int i = 0; i < m_ItemSlotItemList.Count; ++i)
        {
            m_ItemSlotItemList[i].gameObject.SetActive(false);
        }
    }

    void SetStageData()
    {
        m_TargetCardItem.SetEpCard(m_epData.idSearch, m_epData.idStage, m_epData.clear);

        if(m_epData.clear == true)
        {
            m_ClearImage.gameObject.SetActive(true);
        }
        else
        {
            m_ClearImage.gameObject.SetActive(false);
            SetReward();
        }
    }

    /// <summary>
    /// Reads rewardsByCard, not rewards. A null list leaves every slot hidden, and four rewards
    /// with three slots shows only the first three.
    /// </summary>
    void SetReward()
    {
        List<GiantRewardData> rewardsList = m_epData.rewardsByCard;
        if (rewardsList == null)
        {
            return;
        }

        int count = Mathf.Min(m_ItemSlotItemList.Count, rewardsList.Count);
        for (int i = 0; i < count; ++i)
        {
            m_ItemSlotItemList[i].gameObject.SetActive(true);
            m_ItemSlotItemList[i].SetItem(rewardsList[i].id, rewardsList[i].value);
        }
    }
    #endregion

    #region Event Handler
    #endregion
}
