/*
 * Enemy-style card whose Init hides the face, background, frame, header icon and stars and clears
 * the title and level. It then fills only the parts that match one of four category groups: stage
 * fights, base raids, gathering spots or group battles. Any other category leaves the card blank.
 * Several sprite lookups build a sprite type by adding an offset to a "First" enum value of the
 * shared sprite set.
 */
using UnityEngine;
using System.Collections.Generic;
using STExtensions;
using Giant;
using UnityEngine.UI;

public class ExplorationEnemyCardItem : ExplorationCardItem
{
    #region Property
    [SerializeField]
    private STRawImage m_FaceImage;
    [SerializeField]
    private STImage m_BackgroundImage;
    [SerializeField]
    private STImage m_FrameImage;
    [SerializeField]
    private STImage m_HeaderIconImage;
    [SerializeField]
    private STText m_TitleText;
    [SerializeField]
    private STText m_LevelText;
    [SerializeField]
    private List<STImage> m_StarImageList;
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        // The base runs first so m_epData is set before Init and the category setters read it.
        // Init runs before the setters so nothing from the previous data stays visible.
        base.SetData(epData, isFever);
        Init();

        EP_CATEGORY category = (EP_CATEGORY)epData.category;
        switch (category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET:
                SetEnemyStageData();
                break;
            case EP_CATEGORY.PVP_BASE_BATTLE:
            case EP_CATEGORY.PVP_BASE_REVENGE:
                SetEnemyPVPBaseData();
                break;
            case EP_CATEGORY.GATHER_HERB:
            case EP_CATEGORY.GATHER_VEIN:
            case EP_CATEGORY.GATHER_TREE:
                SetGatherData();
                break;
            case EP_CATEGORY.GROUP_BATTLE:
                SetEnemyGroupData();
                break;
        }
    }
    #endregion

    #region Private Method
    void Init()
    {
        m_FaceImage.gameObject.SetActive(false);
        m_BackgroundImage.gameObject.SetActive(false);
        m_FrameImage.gameObject.SetActive(false);
        m_HeaderIconImage.gameObject.SetActive(false);

        m_TitleText.text = string.Empty;
        m_LevelText.text = string.Empty;
        // Title size and color are reset because SetStar may recolor the title for new or failed
        // stages.
        m_TitleText.fontSize = 28;
        m_TitleText.color = Color.white;

        for (int i = 0; i < m_StarImageList.Count; ++i)
        {
            m_StarImageList[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// When the raid has no main plant, this returns early and leaves the card as Init left it.
    /// With a plant but no giant, it shows a placeholder face sprite and no level.
    /// </summary>
    void SetEnemyPVPBaseData()
	{
		if(m_epData.baseRaid.mainPlant == null)
		{
            return;
        }

        GiantGiantData giantData = m_epData.baseRaid.mainGiant;

        m_FaceImage.gameObject.SetActive(true);
        if (giantData == null)
        {
            m_FaceImage.SetSprite(m_explorationCardSpriteSet.GetSprite(SpriteType.FaceCard_BaseRaid_NoGiant));
        }
        else
        {
            AssetBundleManager.Inst.SetFaceTexture(giantData.faceImage, m_FaceImage, ImageFillOrigin.Top);

            // Base raids place the level label at y = 20 and stage cards place it at -20, so each
            // path sets its own position instead of relying on the previous data.
            m_LevelText.rectTransform.anchoredPosition = new Vector2(m_LevelText.rectTransform.anchoredPosition.x, 20f);
            m_LevelText.SetCommonLevel(giantData.level);
        }

        m_HeaderIconImage.gameObject.SetActive(true);
        m_HeaderIconImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.IconCard_Header_PVP);
	}

    void SetEnemyStageData()
    {
        m_FaceImage.gameObject.SetActive(true);
        AssetBundleManager.Inst.SetFaceTexture(m_epData.faceImage, m_FaceImage, ImageFillOrigin.Top);

        SetFrame(m_epData.grade);

        // Only boss cards get a header icon, with a different sprite for extra bosses.
        if (m_epData.isBoss)
        {
            m_HeaderIconImage.gameObject.SetActive(true);
            m_HeaderIconImage.sprite = m_explorationCardSpriteSet.GetSprite(m_epData.isExtraBoss ? SpriteType.Icon_GiantHead_Header_EXBoss : SpriteType.Icon_GiantHead_Header_NormalBoss);
        }

        SetStar();

        m_LevelText.rectTransform.anchoredPosition = new Vector2(m_LevelText.rectTransform.anchoredPosition.x, -20f);
        m_LevelText.SetCommonLevel(m_epData.enemyLevel);
    }

    void SetGatherData()
    {
        m_FaceImage.gameObject.SetActive(true);
        AssetBundleManager.Inst.SetFaceTexture(m_epData.faceImage, m_FaceImage, ImageFillOrigin.Top);

        SetFrame(m_epData.grade);
    }
    
    void SetEnemyGroupData()
    {
        m_BackgroundImage.gameObject.SetActive(true);
        // The sprite is the first group background plus enemyGroup - 1, so group 1 maps to the
        // First value and group 3 to First + 2.
        m_BackgroundImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardBackground_NormalBattle_GroupBattle_First + m_epData.enemyGroup - 1);
    }

    /// <summary>
    /// Grades below 2 leave the frame hidden. Grade 2 uses CardFrame_Rare_First + 1 and grade 3
    /// uses First + 2.
    /// </summary>
    void SetFrame(int grade)
	{
		if (grade >= 2)
		{
			m_FrameImage.sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.CardFrame_Rare_First + grade - 1);
			m_FrameImage.gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// A positive star count fills that many star slots, capped at the list size, and shows the
    /// remaining slots with the disabled sprite. For example, 2 stars with 3 slots gives two filled
    /// and one disabled. With zero stars, the title shows the failed text in warning color. With a
    /// negative count, it shows the new text in the new color. In both of those cases the stars
    /// stay hidden.
    /// </summary>
    void SetStar()
    {
        int star = m_epData.stageStar;
        if (star > 0)
        {
            int maxIndex = Mathf.Min(star, m_StarImageList.Count);
            int i;
            for (i = 0; i < maxIndex; ++i)
            {
                m_StarImageList[i].gameObject.SetActive(true);
                m_StarImageList[i].sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.Icon_FeverStar_Small);
            }
            for (; i < m_StarImageList.Count; ++i)
            {
                m_StarImageList[i].gameObject.SetActive(true);
                m_StarImageList[i].sprite = m_explorationCardSpriteSet.GetSprite(SpriteType.Icon_FeverStar_Disable);
            }
        }
        else
        {
            if (star < 0)
            {
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EP_NEW);
                m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.New);
            }
            else
            {
                m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EP_FAILED);
                m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
            }
        }
    }
    #endregion
}
