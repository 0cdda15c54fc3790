/*
 * Shows a hero as a reward by lazily instantiating one GameCharListItem child from the prefab. It
 * fills that child either from the account's owned hero data or from the hero and char datatables.
 * Long-press handlers show and hide an item tooltip keyed by idItem.
 */
using AL;
using UnityEngine;

public class RewardHeroItem : RewardItem
{
    [SerializeField]
    private GameObject  m_GameCharListItemPrefab;

    private GameCharListItem m_GameCharListItem;

    /// <summary>
    /// Only the datatable overload below updates idItem, so after this call a long-press tooltip
    /// uses whatever id was set before.
    /// </summary>
    public override void SetHero(int idHero)
    {
        MakeHeroItem();
        m_GameCharListItem.SetHeroData(AccountDataStore.instance.GetHeroData(idHero));
    }

    public override void SetHero(int idDtHero, int evo,int idItem = 0)
    {
        this.idItem = idItem;
        MakeHeroItem();

        // A missing hero or char row returns early, leaving the already-created child showing its
        // previous data.
        if (!Datatable.Inst.dtHeroData.ContainsKey(idDtHero))
        {
            return;
        }

        Datatable.HeroData data = Datatable.Inst.dtHeroData[idDtHero];

        if (!Datatable.Inst.dtCharData.ContainsKey(data.CharID))
        {
            return;
        }

        Datatable.CharData charData = Datatable.Inst.dtCharData[data.CharID];

        m_GameCharListItem.SetCharData(charData.FaceImage, 1, 1, evo, charData.Role, charData.Group, idDtHero);
    }

    private void MakeHeroItem()
    {
        if (m_GameCharListItem == null)
        {
            m_GameCharListItem = Giant.Util.MakeItem<GameCharListItem>(m_GameCharListItemPrefab, transform, false);
        }
    }

	public void OnLongDownItem()
	{
        if (m_GameCharListItem == null)
            return;

		TooltipManager.Inst.ShowTooltip(TooltipType.Item, m_GameCharListItem.transform as RectTransform, this.idItem);
	}

	public void OnLongUpItem()
	{
		TooltipManager.Inst.HideTooltip(TooltipType.Item);
	}
}
