/// <summary>
/// Stores a work room slot's item, status, and start and end times, and compares the end time with
/// the server clock to report completion and time left.
/// </summary>
public class _GiantWorkRoomSlot : GiantNetElement
{
    public int idItem;
    public int idTransmute;
    public int status;
    public int count;
    public int choiceIdItem;
    public long startTime;
    public long endTime;
}

public class GiantWorkRoomSlot : _GiantWorkRoomSlot
{
    public bool isProgressStarting
    {
        get
        {
            return this.startTime > 0L;
        }
    }

    public bool isComplete
    {
        get
        {
            // Status 3 counts as complete at once. Status 2 counts as complete only once endTime
            // is at or before the server time.
            return this.status == 3 || (this.status == 2 && this.endTime <= GiantHandler.Inst.serverTime);
        }
    }

    public long remainTime
    {
        get
        {
            // Turns negative once endTime has passed.
            return this.endTime - GiantHandler.Inst.serverTime;
        }
    }
}
