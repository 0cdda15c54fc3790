/*
 * Attendance state with a check for whether a reward is still claimable.
 */
using UnityEngine;
using Giant;

public class _AttendCheck : GiantNetElement {
	public int claim;
	public int count;
	public long expired;
	public long endTime;
}
public class AttendCheck : _AttendCheck
{
    public bool IsOnAttendReward()
    {
        // Example: claim 2 and count 4 gives 3 < 4, so true. Claim 3 gives false, as does any
        // nonzero expired.
        if (expired == 0 && claim + 1 < count)
            return true;

        return false;
    }
}
