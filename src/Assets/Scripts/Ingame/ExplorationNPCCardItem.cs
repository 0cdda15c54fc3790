/*
 * Merchant NPC card that shows the NPC face on the merchant background. It always reports itself
 * as cleared and never blocks taps, so the base clear rule does not apply to it.
 */
using UnityEngine;
using STExtensions;

public class ExplorationNPCCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    STImage m_backgroundImage;
    [SerializeField]
    STImage m_frameImage;
    [SerializeField]
    STRawImage m_npcFaceImage;

    #endregion

    #region Property
    public override bool isClear { get { return true; } }
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);

        Init();

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;

        if (category == EP_CATEGORY.NPC)
        {
            SetNPCData();
        }
    }

    /// <summary>
    /// SetNPCData runs again after base.Refresh calls SetData, so the merchant visuals are set
    /// whatever the category.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        SetNPCData();
    }
    #endregion

    #region Private Method
    protected override bool IsBlockClickItem()
    {
        return false;
    }

    private void Init()
    {
        m_backgroundImage.SetGrayScale(false);
        m_frameImage.SetGrayScale(false);
    }

    void SetNPCData()
    {
        AssetBundleManager.Inst.SetFaceTexture(m_epData.faceImage, m_npcFaceImage, ImageFillOrigin.Top);

        m_backgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_Merchant);
    }
    #endregion
}
