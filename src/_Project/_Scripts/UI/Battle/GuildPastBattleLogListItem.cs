/*
 * A scroll list row whose SetData takes no arguments and sets nothing.
 */
using UnityEngine;

public class GuildPastBattleLogListItem : STScrollRectItem
{
	public void SetData()
	{
	}
}
