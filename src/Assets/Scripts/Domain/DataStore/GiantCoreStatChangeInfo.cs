/// <summary>
/// Holds a count and an index whose default is -1.
/// </summary>
public class _GiantCoreStatChangeInfo : GiantNetElement
{
    public int cnt;

    public int idx = -1;
}
public class GiantCoreStatChangeInfo : _GiantCoreStatChangeInfo {}
