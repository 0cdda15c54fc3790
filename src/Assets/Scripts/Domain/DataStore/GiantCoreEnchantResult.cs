/// <summary>
/// Holds an enchant result flag with a cost item id and amount.
/// </summary>
public class _GiantCoreEnchantResult : GiantNetElement
{
    public int flag;
    public int costItemID;
    public int costItemVal;
}

public class GiantCoreEnchantResult : _GiantCoreEnchantResult
{
}
