/*
 * Keeps separate buff and debuff lists of icon objects that sit under a root, and returns icons to
 * GameObjectPool when they are removed. Each list removes icons last-in, first-out, and Clear
 * pools every icon before emptying both lists.
 */
using System.Collections.Generic;
using UnityEngine;

// 일반 캐릭터 위의 버프/디버프 아이콘 묶음 (아이콘은 핸들러가 root 아래에 꺼내 준다)
public class UIGameBuffIconGroup : MonoBehaviour
{
	[SerializeField]
	private Transform m_Root = null;

	private List<GameObject> m_BuffIcons = new List<GameObject>();
	private List<GameObject> m_DebuffIcons = new List<GameObject>();

	public Transform GetRoot()
	{
		return m_Root;
	}

	public int GetCount(bool isBuff)
	{
		return isBuff ? m_BuffIcons.Count : m_DebuffIcons.Count;
	}

	public void ShowIcon(bool isBuff, GameObject icon)
	{
		(isBuff ? m_BuffIcons : m_DebuffIcons).Add(icon);
	}

	// 마지막으로 붙은 아이콘을 뗀다
	public void HideIcon(bool isBuff)
	{
		List<GameObject> icons = isBuff ? m_BuffIcons : m_DebuffIcons;
		// Hiding from an empty list does nothing.
		if (icons.Count <= 0)
		{
			return;
		}

		GameObjectPool.Push(icons[icons.Count - 1]);
		icons.RemoveAt(icons.Count - 1);
	}

	public void Clear()
	{
		for (int i = 0; i < m_BuffIcons.Count; i++)
		{
			GameObjectPool.Push(m_BuffIcons[i]);
		}
		m_BuffIcons.Clear();
		for (int i = 0; i < m_DebuffIcons.Count; i++)
		{
			GameObjectPool.Push(m_DebuffIcons[i]);
		}
		m_DebuffIcons.Clear();
	}
}
