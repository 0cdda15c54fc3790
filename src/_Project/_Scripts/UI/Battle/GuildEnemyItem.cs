/*
 * A MonoBehaviour whose only method, SetData, takes no arguments and does nothing.
 */
using UnityEngine;

public class GuildEnemyItem : MonoBehaviour
{
	public void SetData()
	{
	}
}
