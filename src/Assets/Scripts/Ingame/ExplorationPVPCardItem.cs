/*
 * PvP card for base battles and hero battles. It shows the opponent's nickname and clear state, a
 * level taken from the raid or pvp data, and a grade badge for hero battles. Taps are blocked with
 * a popup when a base raid can no longer be joined or the pvp season is not on; these checks run
 * before the base clear rule.
 */
using UnityEngine;
using UnityEngine.UI;
using STExtensions;
using Giant;

public class ExplorationPVPCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    Image m_backgroundImage;
    [SerializeField]
    Image m_headerIconImage;
    [SerializeField]
    Image m_clearImage;
    [SerializeField]
    Text m_titleText;
    [SerializeField]
    Text m_levelText;
    [SerializeField]
    PvpGradeItem m_pvpGradeItem;

    #endregion

    #region Property
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);
        Init();

        SetBasicData();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch (category)
        {
            case EP_CATEGORY.PVP_BASE_BATTLE:
                SetBaseBattleData();
                break;
            case EP_CATEGORY.PVP_HERO_BATTLE:
                SetHeroBattleData();
                break;
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// Each check returns false for any category other than its own, so at most one can show a
    /// popup, and || skips the second once the first blocks.
    /// </summary>
    protected override bool IsBlockClickItem()
    {
        if (IsBlockCheckBaseBattle() == true || IsBlockCheckPvpBattle() == true)
        {
            return true;
        }

        return base.IsBlockClickItem();
    }

    void Init()
    {
        m_backgroundImage.SetGrayScale(false);
        m_headerIconImage.SetGrayScale(false);
        m_pvpGradeItem.SetGrayScale(false);

        m_clearImage.gameObject.SetActive(false);
        m_pvpGradeItem.gameObject.SetActive(false);

        m_levelText.text = string.Empty;
    }

    /// <summary>
    /// A clear state grays the background, header icon and grade badge together. Init ungrays all
    /// three first so a reused card does not keep the old gray.
    /// </summary>
    void SetBasicData()
    {
        m_titleText.text = m_epData.nickname;

        if (m_epData.clear == true)
        {
            m_backgroundImage.SetGrayScale(true);
            m_headerIconImage.SetGrayScale(true);
            m_pvpGradeItem.SetGrayScale(true);

            m_clearImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Base battles read the level from baseRaid and hero battles read it from pvp, so each
    /// category needs its own data block on the card.
    /// </summary>
    void SetBaseBattleData()
    {
        m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_Base);
        m_levelText.SetCommonLevel(m_epData.baseRaid.level);
    }

    void SetHeroBattleData()
    {
        m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_PVP);
        m_levelText.SetCommonLevel(m_epData.pvp.level);

        m_pvpGradeItem.gameObject.SetActive(true);
        m_pvpGradeItem.SetData(m_epData.pvp.grade);
    }

    bool IsBlockCheckBaseBattle()
    {
        if (m_epData.category != (int)EP_CATEGORY.PVP_BASE_BATTLE)
        {
            return false;
        }

        if (m_epData.baseRaid.isAbleJoin == false)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.BASE_RAID_TIME_OVER, UITextEnum.COMMON_OK);
            return true;
        }

        return false;
    }

    bool IsBlockCheckPvpBattle()
    {
        if (m_epData.category != (int)EP_CATEGORY.PVP_HERO_BATTLE)
        {
            return false;
        }

        // block is true when the account's pvp season is not on. The popup text comes from the
        // server error table.
        bool block = false == AccountDataStore.instance.pvpSeasonInfo.IsOnSeason();
        if (block == true)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText("28000"));
        }
        return block;
    }
    #endregion

    #region Event Handler
    #endregion
}
