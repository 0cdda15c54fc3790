/*
 * A resource-producing base building that shows one of two alarms. The storage-full alarm can be
 * closed by the player; the collectable-resource alarm shows only while storage is not full. Start
 * refreshes the alarms, shows a working icon if an upgrade end time is set, and starts a coroutine
 * that checks production once a second. That coroutine fires the enable callback when collectable
 * output appears. Plant data is read fresh from AccountDataStore by building id on every use.
 */
using System;
using System.Collections;
using UnityEngine;

// 베이스의 자원 식물(정제소, 제재소, 광산) 건물 : 생산량 알림, 저장소 가득 참 알림, 업그레이드 표시
public class BasePlantItem : BaseBuildingItem
{
	[SerializeField]
	private GameObject m_ResourceAlarmObj = null;
	[SerializeField]
	private GameObject m_StorageFullAlarmObj = null;
	[SerializeField]
	private STEffectItem m_UpgradeCompleteEffectItem = null;

	private Action m_OnEnableGetProduct = null;
	private bool m_IsEnableGetProduct = false;
	private bool m_IsCloseAlarm = false;

	protected override void Start()
	{
		base.Start();

		RefreshResource();

		long upgradeEndTime = GetPlantData().upgradeEndTime;
		// long.MaxValue is treated as having no upgrade end time, so the working icon is shown
		// only for a real end time.
		if (upgradeEndTime != long.MaxValue)
		{
			BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform, upgradeEndTime);
		}

		StartCoroutine(CheckProduction());
	}

	public GiantPlantData GetPlantData()
	{
		return AccountDataStore.instance.GetPlantData((int)idBuilding);
	}

	public Datatable.BaseBuilding GetDtBaseBuilding()
	{
		return Datatable.Inst.dtBaseBuilding[(int)idBuilding];
	}

	public Datatable.PlantProduction GetDtPlantProduction(int level)
	{
		return Datatable.Inst.GetPlantProduction(idBuilding, level);
	}

	public Datatable.PlantProduction GetDtPlantProductionLast()
	{
		return Datatable.Inst.GetPlantProductionLast(idBuilding);
	}

	public Datatable.PlantStorage GetDtPlantStorage(int level)
	{
		return Datatable.Inst.GetPlantStorage(idBuilding, level);
	}

	public Datatable.PlantStorage GetDtPlantStorageLast()
	{
		return Datatable.Inst.GetPlantStorageLast(idBuilding);
	}

	public int GetCurProduction()
	{
		return GetPlantData().curProduction;
	}

	// 거둘 수 있는 생산량이 있는지
	public bool IsEnableGetResource()
	{
		return GetCurProduction() > 0;
	}

	public SaveBtnState GetSaveBtnState()
	{
		if (GetPlantData().isStorageFull)
		{
			return SaveBtnState.Full;
		}

		return IsEnableGetResource() ? SaveBtnState.Enable : SaveBtnState.Empty;
	}

	public Vector3 GetAnchoredPosition()
	{
		return ((RectTransform)transform).anchoredPosition;
	}

	// 거둘 수 있는 생산량이 생기면 불린다
	public void SetOnEnableGetProduct(Action onEnableGetProduct)
	{
		m_OnEnableGetProduct = onEnableGetProduct;
	}

	// 자원을 거둔 뒤 : 알림을 다시 계산한다
	public void RefreshResource()
	{
		m_IsEnableGetProduct = IsEnableGetResource();
		// The closed state survives only while storage stays full; once storage is not full, a
		// later full storage shows the alarm again.
		if (GetPlantData().isStorageFull == false)
		{
			m_IsCloseAlarm = false;
		}

		UpdateAlarm();
	}

	// 저장소 가득 참 알림을 닫는다 (저장소가 비면 다시 보인다)
	public void CloseAlarm(bool isClose)
	{
		m_IsCloseAlarm = isClose;
		UpdateAlarm();
	}

	public void AddMarker(int marker)
	{
		m_Btn.AddMarker(marker);
	}

	public void RemoveMarker(int marker)
	{
		m_Btn.RemoveMarker(marker);
	}

	public void HideWorkingIcon()
	{
		BasePanel.instance.baseWorkingIconLinker.HideWorkingIcon(transform);
	}

	public void ShowUpgradeCompleteEffect()
	{
		m_UpgradeCompleteEffectItem.gameObject.SetActive(true);
		m_UpgradeCompleteEffectItem.Play();
	}

	private void UpdateAlarm()
	{
		bool isStorageFull = GetPlantData().isStorageFull;

		// The two alarms never show together. Full storage shows the full alarm unless it was
		// closed; otherwise the resource alarm shows when there is production.
		m_StorageFullAlarmObj.SetActive(isStorageFull && m_IsCloseAlarm == false);
		m_ResourceAlarmObj.SetActive(isStorageFull == false && m_IsEnableGetProduct);
	}

	private IEnumerator CheckProduction()
	{
		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();

		while (true)
		{
			bool isEnable = IsEnableGetResource();
			// Work happens only on a change, so the callback fires once for each switch from
			// nothing collectable to something collectable, not every second.
			if (isEnable != m_IsEnableGetProduct)
			{
				m_IsEnableGetProduct = isEnable;
				UpdateAlarm();

				if (isEnable && m_OnEnableGetProduct != null)
				{
					m_OnEnableGetProduct();
				}
			}

			// One wait object is reused for every pass of the loop.
			yield return waitTime.SetWaitTime(1f);
		}
	}
}
