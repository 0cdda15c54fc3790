/// <summary>
/// Holds a search buff tied to an item and resolves its table rows in two steps. First the item row
/// is found from idItem, then the buff row is found by that item's Val0. InitStatData copies the
/// buff's stat type and stat id onto the instance.
/// </summary>
public class _GiantSearchBuff : GiantNetElement
{
    public int idItem;
    public int itemLevel;
    public int type;
    public int count;
    public float value;
}

public class GiantSearchBuff : _GiantSearchBuff
{
    public int statType;
    public int stat;

    public void InitStatData()
    {
        // Both lookups must succeed, because searchBuff is dereferenced without a null check.
        Datatable.SearchBuff searchBuff = this.searchBuff;
        this.statType = searchBuff.StatIDType;
        this.stat = searchBuff.StatID;
    }

    public Datatable.ItemBase itemBase
    {
        get
        {
            if (Datatable.Inst.dtItemBase.ContainsKey(this.idItem))
            {
                return Datatable.Inst.dtItemBase[this.idItem];
            }
            return null;
        }
    }

    public Datatable.SearchBuff searchBuff
    {
        get
        {
            Datatable.ItemBase itemBase = this.itemBase;
            if (itemBase == null)
            {
                return null;
            }
            int val = itemBase.Val0;
            if (Datatable.Inst.dtSearchBuff.ContainsKey(val))
            {
                return Datatable.Inst.dtSearchBuff[val];
            }
            return null;
        }
    }
}
