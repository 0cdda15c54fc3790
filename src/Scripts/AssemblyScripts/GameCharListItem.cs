/*
 * Character list cell that adds rank, evolution stars, role and group icons, and usage state icons
 * to the base face and level display. Each SetHeroData and SetCharData overload resolves face,
 * role and group from its input and funnels into the full SetCharData, which records the hero ID,
 * draws all parts and clears penalty, buff and status icons. CheckUsableData and
 * CheckUsableDuelData then mark a cell for context-specific restrictions or buffs, and most
 * setters return the cell for chaining.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCharListItem : CharListItem
{
    [SerializeField]
    private STImage m_GroupImage;
    [SerializeField]
    private STImage m_RoleImage;
    [SerializeField]
    private UnityEngine.UI.Text m_RankText;
    [SerializeField]
    private EvoStarItem m_EvoStarItem;
    [SerializeField]
    private SpriteSet m_HeroSpriteSet;
    [SerializeField]
    private GameObject m_PenaltyBgObj;
    [SerializeField]
    private STImage[] m_StatIcons;
    [SerializeField]
    private GameObject m_BuffAnimationObj;
    [SerializeField]
    private GameObject m_SelectNotiObj;

    /// <summary>
    /// Nonzero only when the cell was filled with a hero ID; GetID then prefers it over the base
    /// ID.
    /// </summary>
    private int m_IDHero = 0;

    public override int GetID()
    {
        if(m_IDHero != 0)
        {
            return m_IDHero;
        }

        return base.GetID();
    }

    public override CHARACTER_TYPE GetCharType()
    {
        if(GetID() == 0)
        {
            // A cell with no ID reports ENDINDEX rather than HERO.
            return CHARACTER_TYPE.ENDINDEX;
        }

        return CHARACTER_TYPE.HERO;
    }
    /// <summary>
    /// Uses the hero's own evolution value; the next overload lets the caller override it.
    /// </summary>
    public GameCharListItem SetHeroData(GiantHeroData data)
    {
        return SetCharData(data.faceImage, data.level, data.rank, data.evo, data.role, data.group, data.idHero);
    }

    public GameCharListItem SetHeroData(GiantHeroData data, int evo)
    {
        return SetCharData(data.faceImage, data.level, data.rank, evo, data.role, data.group, data.idHero);
    }

    public GameCharListItem SetHeroData(int level, int rank, int evo, int idHero)
    {
        Datatable.CharData data = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, idHero);
        SetCharData(data.FaceImage, level, rank, evo, data.Role, data.Group, idHero);
        return this;
    }

    public GameCharListItem SetCharData(int level, int rank, int evo, int idChar)
    {
        Datatable.CharData data = Datatable.Inst.dtCharData[idChar];
        // No hero ID is passed, so m_IDHero becomes 0 and GetID falls back to the base ID.
        SetCharData(data.FaceImage, level, rank, evo, data.Role, data.Group);
        return this;
    }

    public GameCharListItem SetCharData(string faceImage, int level, int rank, int evo, int role, int group, int idHero = 0)
    {
        m_IDHero = idHero;
        SetData(faceImage, level, false, true);

        SetRank(rank);
        SetEvo(evo);
        SetRole(role);
        SetGroup(group);

        // Clearing here keeps status icons from an earlier use of the cell from carrying over.
        ResetUsableData();
        ShowSelectNotiObject(false);

        return this;
    }

    public GameCharListItem SetRankObjectActive(bool isActive)
    {
        if(m_RankText != null)
            m_RankText.gameObject.SetActive(isActive);
        return this;
    }

    public GameCharListItem SetRoleObjectActive(bool isActive)
    {
        if (m_RoleImage != null)
            m_RoleImage.gameObject.SetActive(isActive);
        return this;
    }

    public GameCharListItem SetEvoObjectActive(bool isActive)
    {
        if (m_EvoStarItem != null)
            m_EvoStarItem.gameObject.SetActive(isActive);
        return this;
    }

    public GameCharListItem SetGroupObjectActive(bool isActive)
    {
        if (m_GroupImage != null)
            m_GroupImage.gameObject.SetActive(isActive);
        return this;
    }

    public GameCharListItem SetLevelStringEmpty()
    {
        if (m_LevelText != null)
            m_LevelText.text = string.Empty;
        return this;
    }

    private void SetGroup(int club)
    {
        if (m_GroupImage == null)
            return;

        // Group numbers start at 1: group 1 uses SpriteGuild_000_01 and group 3 the sprite two
        // entries later; 0 or less hides the icon.
        if(club > 0)
        {
            m_GroupImage.gameObject.SetActive(true);
            m_GroupImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteGuild_000_01 + club - 1));
        }
        else
        {
            m_GroupImage.gameObject.SetActive(false);
        }
    }

    private void SetRole(int role)
    {
        if (m_RoleImage != null)
        {
            m_RoleImage.gameObject.SetActive(true);
            // Role 1 maps to SpriteCommonClass_000_01 and each higher role to the next entry; role
            // 0 is not checked here.
            m_RoleImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteCommonClass_000_01 + role - 1));
        }
    }

    private void SetEvo(int evo)
    {
        if (m_EvoStarItem != null)
        {
            m_EvoStarItem.gameObject.SetActive(true);
            m_EvoStarItem.SetEvo(evo);
        }
    }

    private void SetRank(int rank)
    {
        if (m_RankText == null)
            return;

        // Rank 0 or less hides the rank label.
        if(rank > 0)
        {
            m_RankText.gameObject.SetActive(true);
            m_RankText.text = rank.ToString();
        }
        else
        {
            m_RankText.gameObject.SetActive(false);            
        }
    }

    public void CheckUsableData(GiantHeroData heroData, bool isPenalty, GiantWorldBossData worldBossData, int minRank)
    {
        // Cells without a penalty background or status icons skip the check.
        if (m_PenaltyBgObj == null || m_StatIcons == null || m_StatIcons.Length == 0)
        {
            return;
        }

        m_PenaltyBgObj.SetActive(isPenalty);

        int     iconPos = 0;
        // Only one branch applies, in the order penalty, world boss options, then minimum rank.
        if(isPenalty)
        {
            m_StatIcons[iconPos].gameObject.SetActive(true);
            m_StatIcons[iconPos].sprite = m_HeroSpriteSet.GetSprite(SpriteType.IconHero_Penalty);
            ++iconPos;
        }
        else if(worldBossData != null)
        {
            List<Datatable.WorldBossOption> optionList = worldBossData.options;
            // Only the first iconCount options are considered, and matching ones fill icons from
            // the left; e.g. with 3 icons and options 0 and 2 matching, icons 0 and 1 are filled
            // and icon 2 is hidden.
            int iconCount = Mathf.Min(m_StatIcons.Length, optionList.Count);

            for (int i = 0; i < iconCount; ++i)
            {
                if (optionList[i].IsFitTarget(heroData.role, heroData.group))
                {
                    m_StatIcons[iconPos].gameObject.SetActive(true);
                    m_StatIcons[iconPos++].sprite = AssetBundleManager.Inst.GetBuffIcon(optionList[i].Icon);
                }
            }
        }
        else if(minRank > 0 && heroData.rank < minRank)
        {
            m_StatIcons[iconPos].gameObject.SetActive(true);
            m_StatIcons[iconPos].sprite = m_HeroSpriteSet.GetSprite(SpriteType.IconHero_Ban_Rank);
            ++iconPos;
        }

        // Icons past the last one filled are hidden.
        for(int i = iconPos; i < m_StatIcons.Length; ++i)
        {
            m_StatIcons[i].gameObject.SetActive(false);
        }
    }

    public void CheckUsableDuelData(GiantHeroData heroData, int groupBuff)
    {
        if (m_BuffAnimationObj == null || m_StatIcons == null || m_StatIcons.Length == 0)
        {
            return;
        }

        // A banned hero shows the ban icon in the first slot and returns, leaving the buff
        // animation as it was.
        if (AccountDataStore.instance.duelSeasonInfo.IsBannedHero(heroData.idHero))
        {
            m_StatIcons[0].gameObject.SetActive(true);
            m_StatIcons[0].sprite = m_HeroSpriteSet.GetSprite(SpriteType.IconHero_Ban);
            return;
        }

        // The buff animation shows when the hero's group equals the buffed group.
        m_BuffAnimationObj.SetActive(heroData.group == groupBuff);
    }

    public void ResetUsableData()
    {
        // All four references are needed; if any is missing nothing is cleared.
        if (m_PenaltyBgObj == null || m_BuffAnimationObj == null || m_StatIcons == null || m_StatIcons.Length == 0)
        {
            return;
        }

        m_PenaltyBgObj.SetActive(false);
        m_BuffAnimationObj.SetActive(false);

        for (int i = 0; i < m_StatIcons.Length; ++i)
        {
            m_StatIcons[i].gameObject.SetActive(false);
        }
    }

    public void ShowSelectNotiObject(bool isShow)
    {
        if(m_SelectNotiObj == null)
        {
            return;
        }

        m_SelectNotiObj.SetActive(isShow);
    }
}
