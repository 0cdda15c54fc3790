/*
 * Shows one selectable summon hero: a character icon, the hero's name, an owned marker and a
 * selection highlight. A long press shows a hero tooltip anchored on the icon, and releasing hides
 * it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SelectSummonHeroItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_HaveIconObject;

    [SerializeField]
    private GameObject m_SelectObject;

    [SerializeField]
    private STPrefabGenerator m_CharListPrefabGenerator;

    [SerializeField]
    private STText m_NameText;

    private GameCharListItem m_CharListItem;

    private int m_IDHero;

    public void SetData(Datatable.HeroSelect heroSelect)
    {
        // The icon is created on first use and then reused, so rebinding a recycled item does not
        // spawn duplicates.
        if (this.m_CharListItem == null)
        {
            this.m_CharListItem = this.m_CharListPrefabGenerator.Get<GameCharListItem>();
        }
        this.m_IDHero = heroSelect.HeroID;
        this.m_HaveIconObject.SetActive(AccountDataStore.instance.IsExistHero(this.m_IDHero));
        // Draws the hero at the evolution given by the selection row, with level-like arguments
        // fixed at 0 and 1.
        this.m_CharListItem.SetHeroData(0, 1, heroSelect.Evo, this.m_IDHero);
        this.m_NameText.text = Datatable.Inst.dtHeroData[heroSelect.HeroID].Name;
    }

    public void SetSelect(bool isSelect)
    {
        this.m_SelectObject.SetActive(isSelect);
    }

    public void OnLongDownItem()
    {
        TooltipManager.Inst.ShowTooltip(TooltipType.Hero, this.m_CharListItem.GetComponent<RectTransform>(), this.m_IDHero);
    }

    public void OnLongUpItem()
    {
        TooltipManager.Inst.HideTooltip(TooltipType.Hero);
    }
}
