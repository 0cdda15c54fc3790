/*
 * Fills a search buff info panel from an item id: the item's Val0 selects the search buff row and
 * Val1 its tooltip level. The panel is activated only when both lookups succeed; otherwise it is
 * left as it was.
 */
using UnityEngine;

public class SearchBuffInfoItem : MonoBehaviour
{
    [SerializeField]
    private RewardItemSlotItem m_IconThumb;

    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private STText m_InfoText;

    [SerializeField]
    private STText m_CountText;

    public void SetData(int idItemBase, int count)
    {
        if (!Datatable.Inst.dtItemBase.ContainsKey(idItemBase))
        {
            return;
        }

        Datatable.ItemBase item = Datatable.Inst.dtItemBase[idItemBase];

        if (!Datatable.Inst.dtSearchBuff.ContainsKey(item.Val0))
        {
            return;
        }

        Datatable.SearchBuff searchBuff = Datatable.Inst.dtSearchBuff[item.Val0];

        m_IconThumb.SetItem(idItemBase, count);
        m_NameText.text = item.Name;
        // Tier 2 gives ItemTier01 + 1, so tiers map to consecutive color values.
        m_NameText.color = GlobalDataStore.Inst.GetGameColor((ColorType)((int)ColorType.ItemTier01 + item.Tier - 1));
        m_InfoText.text = searchBuff.TooltipByLevel(item.Val1);
        m_CountText.text = Datatable.Inst.GetUIText(UITextEnum.SEARCH_BUFF_MAX_COUNT, Datatable.Inst.settingData.SearchBuffLife);

        gameObject.SetActive(true);
    }
}
