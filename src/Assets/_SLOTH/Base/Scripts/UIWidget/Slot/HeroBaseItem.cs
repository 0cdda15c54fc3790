/*
 * Fills a hero's group and role icons, rank, evolution stars and name, either from a GiantHeroData
 * or from table data by hero id. Both public overloads end in one private setter.
 */
using UnityEngine;

public class HeroBaseItem : MonoBehaviour
{
    [SerializeField] private STImage m_GroupImage;
    [SerializeField] private STImage m_RoleImage;
    [SerializeField] private STText m_RankValueText;
    [SerializeField] private EvoStarItem m_EvoStarItem;
    [SerializeField] private STText m_NameText;
    [SerializeField] private SpriteSet m_HeroSpriteSet;

    public void SetData(GiantHeroData heroData)
    {
        SetData(heroData.group, heroData.role, heroData.rank, heroData.evo, heroData.name);
    }

    /// <summary>
    /// Table data has no rank, so rank 1 is shown. An id missing from dtHeroData draws group 1,
    /// role 1, rank 1, evo 1 and no name.
    /// </summary>
    public void SetData(int idHero)
    {
        if(Datatable.Inst.dtHeroData.TryGetValue(idHero, out var heroData))
        {
            Datatable.Inst.dtCharData.TryGetValue(heroData.CharID, out var charData);
            SetData(charData.Group, charData.Role, 1, heroData.InitEvoGrade, heroData.Name);
        }
        else
        {
            SetData(1, 1, 1, 1, string.Empty);
        }
    }

    private void SetData(int group, int role, int rank, int evo, string name)
    {
        // Group and role are 1-based offsets from the first icon of each kind; group 2 picks
        // Heorship_Icon_Halu + 1.
        m_GroupImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.Heorship_Icon_Halu + (group - 1)));
        m_RoleImage.sprite = m_HeroSpriteSet.GetSprite((SpriteType)((int)SpriteType.Heorship_Icon_Flitter + (role - 1)));
        m_RankValueText.text = rank.ToString();
        m_EvoStarItem.SetEvo(evo);
        m_NameText.text = name;
    }
}
