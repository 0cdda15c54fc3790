/*
 * Tracks the level of the core inventory and the cores held in it. Datatable supplies the values
 * that depend on level: the slot cap comes from the current level, and the upgrade cost item and
 * amount come from level + 1. The checks for how full the inventory is count the core store kept
 * on AccountDataStore.
 */
using System;

public class _GiantCore : GiantNetElement
{
    public int level;
    public GiantDictionary<int, GiantCoreData> inventory = new GiantDictionary<int, GiantCoreData>();
}

public class GiantCore : _GiantCore
{
    public int currentMaxSlotCount
    {
        get { return Datatable.Inst.GetCoreInvenMaxCount(this.level); }
    }

    /// <summary>
    /// True once the account's core store holds at least as many cores as the cap for this level.
    /// </summary>
    public bool isOver
    {
        get
        {
            return AccountDataStore.instance.core.inventory.Count >= this.currentMaxSlotCount;
        }
    }

    public string countString
    {
        get
        {
            if (this.isOver)
            {
                return string.Format("<color=#E42857FF>{0}</color> / {1}", (object)this.inventory.Count, (object)this.currentMaxSlotCount);
            }
            return string.Format("<color=#0bff9bff>{0}</color> / {1}", (object)this.inventory.Count, (object)this.currentMaxSlotCount);
        }
    }

    public bool isEnableInventoryUp
    {
        get { return this.level < Datatable.Inst.settingData.CoreMaxInvenLevel; }
    }

    public int idInventoryUpCost
    {
        get { return Datatable.Inst.GetCoreInvenExtendIDCostItem(this.level + 1); }
    }

    public int inventoryUpCostValue
    {
        get { return Datatable.Inst.GetCoreInvenExtendCostItemValue(this.level + 1); }
    }

    /// <summary>
    /// The comparison is strict. With a cap of 50 and 47 cores, adding 2 gives 49 and passes, while
    /// adding 3 gives 50 and fails.
    /// </summary>
    public bool isEnableBaseMaxCore(int baseCount)
    {
        return AccountDataStore.instance.core.inventory.Count + baseCount < this.currentMaxSlotCount;
    }
}
