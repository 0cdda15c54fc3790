/*
 * Keeps long values for PvP revenge notifications in a list that starts empty.
 */
using System.Collections.Generic;

public class PvpRevengeNotiData
{
    public List<long> pvpNotiList = new List<long>();
}
