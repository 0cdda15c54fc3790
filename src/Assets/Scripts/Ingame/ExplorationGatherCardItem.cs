/*
 * Gathering card that first resets its clear mark, cost time, hero slot, reward slots and gray
 * group, then fills them from the card data through SetCommon. An uncleared spot shows its gather
 * time and rewards. A cleared spot shows the clear mark and the gray group, plus the linked hero
 * if that hero is still on gather dispatch.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using STExtensions;
using Giant;
using System;

public class ExplorationGatherCardItem : ExplorationCardItem
{
    #region Property
    [SerializeField]
    private STRawImage m_FaceImage;
    [SerializeField]
    private STImage m_FrameImage;
    [SerializeField]
    private STImage m_ClearImage;
    [SerializeField]
    private STText m_CostTimeText;
    [SerializeField]
    private GameCharListItem m_CharListItem;
    [SerializeField]
    private List<RewardItemSlotItem> m_ItemSlotItemList;
    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);
        Init();
        SetCommon();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch (category)
        {
            case EP_CATEGORY.GATHER_HERB:
                {
                    SetHerbData();
                    break;
                }
            case EP_CATEGORY.GATHER_VEIN:
                {
                    SetVeinData();
                    break;
                }
            case EP_CATEGORY.GATHER_TREE:
                {
                    SetTreeData();
                    break;
                }
        }
    }
    
    #endregion

    #region Private Method
    void Init()
    {
        m_ClearImage.gameObject.SetActive(false);
        m_CostTimeText.text = string.Empty;
        m_CharListItem.gameObject.SetActive(false);
        for (int i = 0; i < m_ItemSlotItemList.Count; ++i)
        {
            m_ItemSlotItemList[i].gameObject.SetActive(false);
        }

        m_GrayScaleGroup.SetActive(false);
    }

    void SetCommon()
    {
        AssetBundleManager.Inst.SetFaceTexture(m_epData.faceImage, m_FaceImage, ImageFillOrigin.Top);

        // Unlike the enemy card, this sets the frame for every grade: grade 1 uses
        // CardFrame_Rare_First and grade 3 uses First + 2.
        m_FrameImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardFrame_Rare_First + m_epData.grade - 1);

        if(epData.clear == false)
        {
            m_CostTimeText.text = m_epData.gatherCostTime.GetFormattedTime();
            SetReward();
        }
        else
        {
            m_ClearImage.gameObject.SetActive(true);

            // ContainsKey guards the dictionary lookup, so a hero id that is not in the account
            // data shows no hero instead of throwing.
            if (AccountDataStore.instance.heroes.ContainsKey(m_epData.idHero) && AccountDataStore.instance.heroes[m_epData.idHero].isGatherDispatch == true)
            {
                m_CharListItem.gameObject.SetActive(true);
                m_CharListItem.SetHeroData(AccountDataStore.instance.heroes[m_epData.idHero]);
            }

            m_GrayScaleGroup.SetActive(true);
        }
    }

    void SetHerbData()
    {

    }

    void SetVeinData()
    {

    }

    void SetTreeData()
    {

    }

    void SetReward()
    {
        List<GiantRewardData> rewardsList = m_epData.rewards;
        if(rewardsList == null)
        {
            return;
        }

        // Shows as many rewards as both lists allow. Five rewards with three slots shows three;
        // extra slots stay hidden from Init.
        int count = Mathf.Min(m_ItemSlotItemList.Count, rewardsList.Count);
        for(int i = 0; i < count; ++i)
        {
            m_ItemSlotItemList[i].gameObject.SetActive(true);
            m_ItemSlotItemList[i].SetItem(rewardsList[i].id, rewardsList[i].value);
        }
    }
    #endregion
}
