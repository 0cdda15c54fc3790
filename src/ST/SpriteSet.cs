/*
 * Looks up a sprite by type from two arrays that are paired by index.
 */
using UnityEngine;

/// <summary>
/// SpriteType 별 스프라이트 묶음
/// </summary>
public class SpriteSet : MonoBehaviour
{
	[SerializeField]
	private SpriteType[] m_Types = null;
	[SerializeField]
	private Sprite[] m_Sprites = null;

	public Sprite GetSprite(SpriteType type)
	{
		// Entries past the end of the shorter array are ignored. The first match wins, and null
		// means there is no match.
		for (int i = 0; i < m_Types.Length && i < m_Sprites.Length; i++)
		{
			if (m_Types[i] == type) { return m_Sprites[i]; }
		}
		return null;
	}
}
