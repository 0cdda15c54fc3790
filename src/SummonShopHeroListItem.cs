/*
 * Shows a summon shop hero with its initial evolution grade as stars and its name; only the main
 * entry also fills its character icon.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SummonShopHeroListItem : MonoBehaviour
{
    [SerializeField]
    private GameCharListItem m_CharListItem;

    [SerializeField]
    private EvoStarItem m_EvoStarItem;

    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private bool m_IsMainItem;

    public void SetData(int idHero)
    {
        int num = Datatable.Inst.GetHeroInitEvoGrade(idHero);
        // Non-main entries leave their character icon untouched, while stars and name are always
        // set.
        if (this.m_IsMainItem)
        {
            this.m_CharListItem.SetHeroData(1, 1, num, idHero);
        }
        this.m_EvoStarItem.SetEvo(num);
        this.m_NameText.text = Datatable.Inst.GetHeroName(idHero);
    }
}
