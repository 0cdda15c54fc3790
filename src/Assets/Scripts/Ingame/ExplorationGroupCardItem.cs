/*
 * Group battle card whose background sprite is chosen by enemy group, and which is grayed with a
 * clear mark once cleared. Init removes the gray and the mark first, because SetGroupData only
 * turns them on.
 */
using UnityEngine;
using UnityEngine.UI;
using STExtensions;

public class ExplorationGroupCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    Image m_BackgroundImage;
    [SerializeField]
    Image m_ClearImage;
    #endregion

    #region Property
    #endregion

    #region Unity Method
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);
        Init();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch (category)
        {
            case EP_CATEGORY.GROUP_BATTLE:
            {
                SetGroupData();
                break;
            }
        }
    }

    /// <summary>
    /// base.Refresh calls SetData, which already runs SetGroupData for GROUP_BATTLE data. The extra
    /// call here draws the group background whatever the category.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        SetGroupData();
    }
    #endregion

    #region Private Method
    void Init()
    {
        m_BackgroundImage.SetGrayScale(false);
        m_ClearImage.gameObject.SetActive(false);
    }

    void SetGroupData()
    {
        m_BackgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_NormalBattle_GroupBattle_First + m_epData.enemyGroup - 1);

        if (m_epData.clear == true)
        {
            m_BackgroundImage.SetGrayScale(true);
            m_ClearImage.gameObject.SetActive(true);
        }
    }
    #endregion
}
