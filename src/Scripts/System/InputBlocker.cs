/*
 * Keeps a set of blocker objects and shows the full-screen block object while the set is not
 * empty. Entries are keyed by reference, so setting the same blocker twice counts once and a
 * single reset releases it. Scene and panel blocks each use a private sentinel object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 입력 막기 : 막는 주체(오브젝트, 씬 전환, 패널 전환, 연출)가 하나라도 있으면 화면 전체를 덮는 블록 오브젝트를 켠다.
/// </summary>
public class InputBlocker : MonoBehaviour
{
	[SerializeField] private GameObject m_BlockObject;

	private static InputBlocker m_Inst;
	public static InputBlocker inst { get { return m_Inst; } }

	/// <summary>
	/// The sentinels are private objects, so no caller can pass an equal key by accident.
	/// </summary>
	private static readonly object BLOCK_BY_SCENE = new object();
	private static readonly object BLOCK_BY_PANEL = new object();

	private HashSet<object> m_Blockers = new HashSet<object>();

	public bool isBlock { get { return m_Blockers.Count > 0; } }

	private void Awake()
	{
		m_Inst = this;
		// Syncs the object with the empty set, which hides it at start.
		UpdateBlockObject();
	}

	public void SetBlock(object blocker)
	{
		// Adding an existing blocker does nothing.
		m_Blockers.Add(blocker);
		UpdateBlockObject();
	}

	public void ResetBlock(object blocker)
	{
		// Removing a blocker that is not in the set does nothing.
		m_Blockers.Remove(blocker);
		UpdateBlockObject();
	}

	public void SetBlockByScene() { SetBlock(BLOCK_BY_SCENE); }
	public void ResetBlockByScene() { ResetBlock(BLOCK_BY_SCENE); }

	public void SetBlockByPanel() { SetBlock(BLOCK_BY_PANEL); }
	public void ResetBlockByPanel() { ResetBlock(BLOCK_BY_PANEL); }

	public void SetBlockByEffectItem(STEffectItem item) { SetBlock(item); }
	public void ResetBlockByEffectItem(STEffectItem item) { ResetBlock(item); }

	public void SetBlockByUITweenEffect(UITweenEffect tweenEffect) { SetBlock(tweenEffect); }
	public void ResetBlockByUITweenEffect(UITweenEffect tweenEffect) { ResetBlock(tweenEffect); }

	private void UpdateBlockObject()
	{
		// Kept in step with isBlock after every change.
		m_BlockObject.SetActive(m_Blockers.Count > 0);
	}
}
