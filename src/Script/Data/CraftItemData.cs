/// <summary>
/// Holds an item ID paired with a quantity, both plain integers.
/// </summary>
public class CraftItemData
{
    public int idItem;
    public int count;
}
