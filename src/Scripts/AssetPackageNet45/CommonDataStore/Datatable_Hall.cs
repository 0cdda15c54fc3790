/*
 * Returns the highest Level among the hall rows, or 0 when the table is empty.
 */
using STExtensions;
using DG.Tweening;
using UnityEngine;

public partial class Datatable
{
    public int GetLastHallLevel()
    {
        int lastLevel = 0;

        foreach (var item in dtHall)
        {
            if (lastLevel < item.Value.Level) lastLevel = item.Value.Level;
        }

        return lastLevel;
    }
}
