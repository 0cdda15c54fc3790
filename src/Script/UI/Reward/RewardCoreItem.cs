/*
 * Displays a core reward by creating one CoreListItem from a prefab on first use and filling it
 * through one of three SetCore overloads. Two overloads look the core up by ID in the account's
 * owned inventory, one with a count and one without. The third builds the display from raw core
 * fields. The same instance is reused on later calls, and the grayscale and effect setters do
 * nothing until a SetCore call has created it.
 */
using UnityEngine;

public class RewardCoreItem : RewardItem
{
    [SerializeField]
    private GameObject m_CoreListItemPrefab = null;

    [SerializeField]
    private Transform m_CoreListItemParentTransform = null;

    [SerializeField]
    private STText m_CountText = null;


    private CoreListItem m_CoreListItem = null;

    // 디테일 정보 없이 외형만
    public override void SetCore(int id)
    {
        // Creates the list item only on the first call.
        MakeCoreItem();

        // A core missing from the inventory is passed on as null.
        var coreData = AccountDataStore.instance.core.inventory.ContainsKey(id) ?
                        AccountDataStore.instance.GetCoreData(id) : null;

        m_CoreListItem.SetData(coreData, CoreListType.Normal);
        m_CountText.text = string.Empty;
    }
    // 디테일 정보 포함
    public override void SetCore(int id, int count)
    {
        MakeCoreItem();

        var coreData = AccountDataStore.instance.core.inventory.ContainsKey(id) ?
                        AccountDataStore.instance.GetCoreData(id) : null;

        m_CoreListItem.SetData(coreData, CoreListType.Normal);
        // A count of 1 or less leaves the text empty.
        m_CountText.text = (count > 1) ? count.ToString() : string.Empty;
    }

    public override void SetCore(int idDTCore, int rank, int evo, int idItem, int count = 0)
    {
        MakeCoreItem();

        // Uses explicit values instead of inventory data, so the core need not be owned; the
        // default count of 0 shows no number.
        m_CoreListItem.SetData(idDTCore, rank, evo, idItem);
        m_CountText.text = (count > 1) ? count.ToString() : string.Empty;
    }

    public override void SetGrayScale(bool isGrayScale)
    {
        if (m_CoreListItem != null)
        {
            m_CoreListItem.SetGrayScale(isGrayScale);
        }
    }

    public override void ShowRankEffect(bool isShow)
    {
        if (m_CoreListItem != null)
        {
            m_CoreListItem.ShowRnakEffectObject(isShow);
        }
    }

    public override void ShowBonusEffect(bool isShow)
    {
        if (m_CoreListItem != null)
        {
            m_CoreListItem.ShowBonusEffectObject(isShow);
        }
    }

    void MakeCoreItem()
    {
        if (m_CoreListItem == null)
        {
            m_CoreListItem = Giant.Util.MakeItem<CoreListItem>(m_CoreListItemPrefab, m_CoreListItemParentTransform);
        }
    }
}
