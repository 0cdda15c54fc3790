/*
 * Shows one owned hero in a scroll list. The first SetData fetches a HeroListItem from the prefab
 * generator and caches it. Every call passes the hero data to that item and shows the hero's name.
 */
using UnityEngine;

public class OwnedHeroListItem : STScrollRectItem
{
    [SerializeField] private STText m_Text = null;
    [SerializeField] private STPrefabGenerator m_HeroListPrefabGenerator = null;

    private HeroListItem m_HeroListItemPrefab = null;

    public void SetData(GiantHeroData heroData)
    {
        // The generated item is requested only once, so a recycled row updates the same instance
        // on later calls.
        if (m_HeroListItemPrefab == null)
            m_HeroListItemPrefab = m_HeroListPrefabGenerator.Get<HeroListItem>();

        HeroListItem item = m_HeroListItemPrefab;
        item.SetHeroData(heroData);
        m_Text.text = heroData.name;
    }
}
