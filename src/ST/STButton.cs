/*
 * Unity Button with tutorial markers, click gating and drag-through clicks. Markers live in a set
 * mirrored into STGraphicManager: each change unregisters the old set, edits it and registers
 * again, and OnDestroy unregisters. A click runs only when every delegate in isCheckRunEnableFunc
 * returns true and the manager, if present, allows it. The manager is told after the base click
 * fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 게임 버튼 : 마커(튜토리얼이 버튼을 찾는 번호), 실행 가능 검사, 연속 터치
/// </summary>
public class STButton : Button
{
	// 모두 true 를 돌려줘야 클릭이 실행된다
	public Func<bool> isCheckRunEnableFunc = null;

	private HashSet<int> m_MarkerSet = new HashSet<int>();
	private bool m_IsChainTouch = false;
	private RectTransform m_RectTransformRef = null;

	public RectTransform rectTransformRef
	{
		get
		{
			if (m_RectTransformRef == null) { m_RectTransformRef = transform as RectTransform; }
			return m_RectTransformRef;
		}
	}

	protected override void OnDestroy()
	{
		UnregisterMarkers();
		base.OnDestroy();
	}

	#region Marker
	public void SetMarker(int marker, params int[] addMarkers)
	{
		// Unregister with the current markers before the set changes, so the manager drops exactly
		// what it was given.
		UnregisterMarkers();
		m_MarkerSet.Clear();
		m_MarkerSet.Add(marker);
		for (int i = 0; i < addMarkers.Length; i++) { m_MarkerSet.Add(addMarkers[i]); }
		RegisterMarkers();
	}

	public void AddMarker(int marker)
	{
		UnregisterMarkers();
		m_MarkerSet.Add(marker);
		RegisterMarkers();
	}

	public void RemoveMarker(int marker)
	{
		UnregisterMarkers();
		m_MarkerSet.Remove(marker);
		RegisterMarkers();
	}

	public bool IsEqualsMarker(int marker)
	{
		return m_MarkerSet.Contains(marker);
	}

	private void RegisterMarkers()
	{
		if (STGraphicManager.inst != null) { STGraphicManager.inst.AddButton(this, m_MarkerSet); }
	}

	private void UnregisterMarkers()
	{
		if (STGraphicManager.inst != null) { STGraphicManager.inst.RemoveButton(this, m_MarkerSet); }
	}
	#endregion

	public void SetIsChainTouch(bool isChainTouch)
	{
		m_IsChainTouch = isChainTouch;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		if (IsRunEnable() == false) { return; }
		if (STGraphicManager.inst != null && STGraphicManager.inst.OnWillClickButton(this) == false) { return; }

		base.OnPointerClick(eventData);

		if (STGraphicManager.inst != null) { STGraphicManager.inst.OnClickButton(this); }
	}

	/// <summary>
	/// 연속 터치 버튼은 누른 채로 끌고 들어와도 클릭된다
	/// </summary>
	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		// Clicks when a drag enters the button, so one swipe can press several chain buttons; each
		// press still passes the same checks.
		if (m_IsChainTouch && eventData.dragging) { OnPointerClick(eventData); }
	}

	private bool IsRunEnable()
	{
		if (isCheckRunEnableFunc == null) { return true; }

		// Invoking a multicast Func<bool> returns only the last result, so each delegate is called
		// separately, and the first false stops the rest.
		Delegate[] checkFuncs = isCheckRunEnableFunc.GetInvocationList();
		for (int i = 0; i < checkFuncs.Length; i++)
		{
			if (((Func<bool>)checkFuncs[i])() == false) { return false; }
		}
		return true;
	}
}
