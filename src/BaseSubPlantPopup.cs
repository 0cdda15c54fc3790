using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================================================================================
// 베이스 게임식물 팝업
//====================================================================================================
public class BaseSubPlantPopup : PopupUI
{
	// 슬롯 UI 시작 좌표
	const float SLOT_START_X = -230;
	const float SLOT_START_Y = -110;
	// 슬롯 간격
	const float SLOT_INTERVAL = 160;
	// 슬롯 갯수
	const int SLOT_COUNT_IN_ROW  = 3;
	const int SLOT_COUNT_IN_COLUMN  = 2;
	/// <summary>
	/// Must equal SLOT_COUNT_IN_ROW * SLOT_COUNT_IN_COLUMN, because UpdateControls indexes both
	/// slot lists from 0 to this value - 1.
	/// </summary>
	const int TOTAL_SLOT_COUNT  = 6;
	
	[SerializeField] private Text m_Text_PlantName;				// 이름 텍스트

	[SerializeField] private Image m_Img_Production;				// 생산력 이미지
	[SerializeField] private STGauge m_ProductionGauge;				// 생산력 게이지
	[SerializeField] private Text m_Text_ProductionAmount;			// 생산량 텍스트
	[SerializeField] private Text m_Text_ProductionPower;			// 생산력 텍스트

	[SerializeField] private Image m_Img_Storage;					// 저장량 이미지
	[SerializeField] private STGauge m_StorageGauge;				// 저장량 게이지
	[SerializeField] private Text m_Text_StorageAmount;				// 저장량 텍스트

	[SerializeField] private Transform m_Tr_ProductSlotParent;		// 생산력 슬롯 부모
	[SerializeField] private Object m_ProductionSlotPrefab;			// 생산력 슬롯 프리팹
	[SerializeField] private Transform m_Tr_StorageSlotParent;		// 저장량 슬롯 부모
	[SerializeField] private Object m_StorageSlotPrefab;			// 저장량 슬롯 프리팹

	[SerializeField] private STGrayScaleGroup m_GrayScaleGroup_Save;	// 회색조 그룹
	[SerializeField] private Button m_Btn_Save;						// 저장 버튼
	[SerializeField] private Image m_Img_SaveIcon;					// 저장 버튼 아이콘
	[SerializeField] private GameObject m_Obj_SaveBtnEffect;		// 저장 버튼 이펙트

	[SerializeField] private SpriteSet m_GlobalButtonSpriteSet;		// 공용 버튼 스프라이트셋

	private BasePanel m_BasePanelHandler;							// 베이스 패널

	private System.Action m_ClickBtnPlantSaveAction;

	// NOTE: 팝업에 표시되고 있는 식물 아이템
	private BasePlantItem							m_SlotItem;

	private SaveBtnState							m_SaveBtnState;
	
	// NOTE: 식물 생산슬롯 리스트
	private List<PlantSlotItem>						m_ProductList = new List<PlantSlotItem>();
	// NOTE: 식물 저장슬롯 리스트
	private List<PlantSlotItem>						m_StorageList = new List<PlantSlotItem>();
	
	public override void Show(params object[] values)
	{
		base.Show(values);

		// NOTE: 베이스 패널
		m_BasePanelHandler = (BasePanel)values[0];
		// NOTE: 터치된 아이템 가져오기
		m_SlotItem = (BasePlantItem)values[1];

		// NOTE: 팝업 알리아스 설정 (잠금 해제 시 사용)
		SetPopupAlias();

		InitControls();
		UpdateControls();

		// Show completes without waiting for an animation, before the tutorial trigger is checked.
		CompleteShowAnimation();

		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.OPEN_PLANT_UI);
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		CompleteHideAnimation();
	}

	/// <summary>
	/// NOTE: 팝업 데이터 갱신
	/// </summary>
	/// <param name="item"></param>
	public void InitData(BasePlantItem item)
	{
		// NOTE: 팝업이 보이지 않는 경우
		if (!isShow)
			return;

		// NOTE: 아이템 설정
		m_SlotItem = item;
		// NOTE: UI갱신
		UpdateControls();
	}

	/// <summary>
	/// NOTE: 생산력, 저장량 이미지가 활성화(터치 불가), 비활성화(터치 가능) 상태에서 원상복귀 되었을 때 UI 갱신
	/// </summary>
	public void RefreshData()
	{
		// NOTE: 팝업이 보이지 않는 경우
		if (!isShow)
			return;

		// NOTE: UI갱신
		UpdateControls();
	}

	/// <summary>
	/// Returns this so that calls can be chained.
	/// </summary>
	public BaseSubPlantPopup SetOnClickBtn_PlantSave(System.Action clickBtnPlantSaveAction)
	{
		m_ClickBtnPlantSaveAction = clickBtnPlantSaveAction;
		return this;
	}

	public void OnClickBtn_PlantSave()
	{
		if (m_ClickBtnPlantSaveAction != null)
		{
			m_ClickBtnPlantSaveAction();
		}
	}

	//========================================================================
	// 버튼 이벤트
	//========================================================================
	/// <summary>
	/// 식물 팝업 닫기 버튼이벤트
	/// </summary>
	public void OnClickBtn_Close()
	{
		Hide();
	}
	//========================================================================
	//					◆ 유틸 함수 ◆
	//========================================================================
	/// <summary>
	/// 식물 팝업 알리아스 이름 설정
	/// </summary>
	void SetPopupAlias()
	{
		// Only these three buildings set an alias; any other id leaves it unchanged.
		switch(m_SlotItem.idBuilding)
		{
			case BUILDING.REFINERY:
				// 정유소
				SetAlias("refinerysubplantpopup");
				break;
			case BUILDING.LUMBERMILL:
				// 벌목장
				SetAlias("lumbermillsubplantpopup");
				break;
			case BUILDING.MINE:
				// 광산
				SetAlias("minesubplantpopup");
				break;
		}
	}
	/// <summary>
	/// 슬롯 UI 초기화
	/// </summary>
	private void InitControls()
	{
		// Slots are created once and reused; later Show calls only refresh them through
		// UpdateControls, and SetHandler runs only here.
		if (m_ProductList.Count > 0)
			return;

		int slotIdx = 0;
		for (int yIdx = 0; yIdx < SLOT_COUNT_IN_COLUMN; yIdx++)
		{
			for (int xIdx = 0; xIdx < SLOT_COUNT_IN_ROW; xIdx++)
			{
				// Row-major layout with slotIdx = yIdx * 3 + xIdx; slot 5 (xIdx 2, yIdx 1) sits at
				// (-230 + 320, -110 - 160) = (90, -270).
				Vector3 slotPos = new Vector3(SLOT_START_X + SLOT_INTERVAL * xIdx, SLOT_START_Y - SLOT_INTERVAL * yIdx, 0);
				
				// 생산력 슬롯
				var productItem = Giant.Util.Instantiate(m_ProductionSlotPrefab, slotPos, Quaternion.identity, Vector3.one, m_Tr_ProductSlotParent).GetComponent<PlantSlotItem>();
				// NOTE: 베이스 패널 설정
				productItem.SetHandler(m_BasePanelHandler);
				// NOTE: 슬롯 초기화
				productItem.SetSlot(slotIdx, PlantSlotType.Production);
				// NOTE: 리스트에 추가
				m_ProductList.Add(productItem);

				// 저장량
				var storageItem = Giant.Util.Instantiate(m_StorageSlotPrefab, slotPos, Quaternion.identity, Vector3.one, m_Tr_StorageSlotParent).GetComponent<PlantSlotItem>();
				// NOTE: 베이스 패널 설정
				storageItem.SetHandler(m_BasePanelHandler);
				// NOTE: 슬롯 초기화
				storageItem.SetSlot(slotIdx, PlantSlotType.Storage);
				// NOTE: 리스트에 추가
				m_StorageList.Add(storageItem);

				++slotIdx;
			}
		}
	}
	// 식물 팝업 갱신
	private void UpdateControls()
	{
		// Nothing is drawn until an item is set.
		if (!m_SlotItem) return;

		BUILDING idBuilding = m_SlotItem.idBuilding;

		// NOTE: 식물 데이터
		GiantPlantData	plantData = m_SlotItem.GetPlantData();

		// 이름
		m_Text_PlantName.text = plantData.name;
		// 생산력
		m_Img_Production.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Production, idBuilding);
		m_Text_ProductionPower.text = Datatable.Inst.GetUIText(UITextEnum.BASE_PLANT_PRODUCT_POWER, plantData.activeProductPower);
		// Once one empty slot is locked by hall level, every later empty slot is drawn as plain
		// empty instead of locked, so only the first locked slot shows its unlock level. Occupied
		// slots are not affected.
		bool isPreviousSlotLocked = false;	// NOTE: 생산력 슬롯 잠금 참조 변수
		int unlockLevel;
		for (int i = 0; i < TOTAL_SLOT_COUNT; i++)
		{
			if (plantData.productSlot.ContainsKey(i))
			{
				GiantPlantProductionData productiondata = plantData.productSlot[i];
				// A slot counts as occupied if it has a level or an upgrade is running, even at
				// level 0.
				if (productiondata.level > 0 || productiondata.upgradeTime > 0)
				{
					// 레벨이 있거나 or 업그레이드 타임이 0초보다 크면
					// 생산력 슬롯에 식물데이터를 가지고 있으면
					m_ProductList[i].SetData(m_SlotItem, plantData.productSlot[i]);
				}
				else
				{
					// 생산력 슬롯 잠금 확인
					if (isPreviousSlotLocked)
					{
						m_ProductList[i].SetEmptyData(false, i, m_SlotItem);
					}
					else
					{
						unlockLevel = Datatable.Inst.GetPlantSlotUnlockLevel(m_SlotItem.idBuilding, true, i);
						// An unlock level of 0 or less means the slot is not unlocked by hall
						// level.
						if (unlockLevel > 0)
						{
							// 영지 레벨로 잠금해제 가능한 슬롯이 활성화 가능한 슬롯이냐?
							if (PlayerDataStore.PlayerData.HallLv < unlockLevel)
							{
								isPreviousSlotLocked = true;
								// 잠금 레벨이 현재 영지레벨보다 높을 때..
								m_ProductList[i].SetLockData(m_SlotItem, unlockLevel);
							}
							else
							{
								// 정상화 가능
								m_ProductList[i].SetEmptyData(true, i, m_SlotItem);
							}
						}
						else
						{
							// 정상
							m_ProductList[i].SetEmptyData(false, i, m_SlotItem);
						}
					}
				}
			}
			else
			{
				// 생산력 슬롯 잠금 확인
				if (isPreviousSlotLocked)
				{
					m_ProductList[i].SetEmptyData(false, i, m_SlotItem);
				}
				else
				{
					unlockLevel = Datatable.Inst.GetPlantSlotUnlockLevel(m_SlotItem.idBuilding, true, i);
					if (unlockLevel > 0)
					{
						// 영지 레벨로 잠금해제 가능한 슬롯이 활성화 가능한 슬롯이냐?
						if (PlayerDataStore.PlayerData.HallLv < unlockLevel)
						{
							isPreviousSlotLocked = true;
							// 잠금 레벨이 현재 영지레벨보다 높을 때..
							m_ProductList[i].SetLockData(m_SlotItem, unlockLevel);
						}
						else
						{
							// 정상화 가능
							m_ProductList[i].SetEmptyData(true, i, m_SlotItem);
						}
					}
					else
					{
						// 정상
						m_ProductList[i].SetEmptyData(false, i, m_SlotItem);
					}
				}
			}
		}
	

		// 저장량
		int curResource = plantData.curResource;
		m_Img_Storage.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Storage, idBuilding);
		m_Text_StorageAmount.text = AL.Util.StringFormat("{0} <color=#ff6000><size=24>/ {1}</size></color>", curResource, plantData.capacity);
		// For example, 30 stored of 120 capacity fills the gauge to 0.25.
		m_StorageGauge.fillAmount = (float)curResource/(float)plantData.capacity;
		// Reset so that a lock in the production slots does not carry into the storage slots.
		isPreviousSlotLocked = false;
		for (int i = 0; i < TOTAL_SLOT_COUNT; i++)
		{
			if (plantData.storageSlot.ContainsKey(i))
			{
				GiantPlantStorageData storageData = plantData.storageSlot[i];
				if (storageData.level > 0 || storageData.upgradeTime > 0)
				{
					// 레벨이 있거나 or 업그레이드 타임이 0초보다 크면
					// 저장량 슬롯에 식물데이터를 가지고 있으면
					m_StorageList[i].SetData(m_SlotItem, plantData.storageSlot[i]);
				}
				else
				{
					// 저장량 슬롯 잠금 확인
					if (isPreviousSlotLocked)
					{
						m_StorageList[i].SetEmptyData(false, i, m_SlotItem);
					}
					else
					{
						unlockLevel = Datatable.Inst.GetPlantSlotUnlockLevel(m_SlotItem.idBuilding, false, i);
						if (unlockLevel > 0)
						{
							// 영지 레벨로 잠금해제 가능한 슬롯이 활성화 가능한 슬롯이냐?
							if (PlayerDataStore.PlayerData.HallLv < unlockLevel)
							{
								isPreviousSlotLocked = true;
								// 잠금 레벨이 현재 영지레벨보다 높을 때..
								m_StorageList[i].SetLockData(m_SlotItem, unlockLevel);
							}
							else
							{
								// 정상화 가능
								m_StorageList[i].SetEmptyData(true, i, m_SlotItem);
							}
						}
						else
						{
							// 정상
							m_StorageList[i].SetEmptyData(false, i, m_SlotItem);
						}
					}
				}
			}
			else
			{
				// 저장량 슬롯 잠금 확인
				if (isPreviousSlotLocked)
				{
					m_StorageList[i].SetEmptyData(false, i, m_SlotItem);
				}
				else
				{
					unlockLevel = Datatable.Inst.GetPlantSlotUnlockLevel(m_SlotItem.idBuilding, false, i);
					if (unlockLevel > 0)
					{
						// 영지 레벨로 잠금해제 가능한 슬롯이 활성화 가능한 슬롯이냐?
						if (PlayerDataStore.PlayerData.HallLv < unlockLevel)
						{
							isPreviousSlotLocked = true;
							// 잠금 레벨이 현재 영지레벨보다 높을 때..
							m_StorageList[i].SetLockData(m_SlotItem, unlockLevel);
						}
						else
						{
							// 정상화 가능
							m_StorageList[i].SetEmptyData(true, i, m_SlotItem);
						}
					}
					else
					{
						// 정상
						m_StorageList[i].SetEmptyData(false, i, m_SlotItem);
					}
				}
			}
		}

		// NOTE: 저장 버튼 갱신
		m_Img_SaveIcon.sprite = m_BasePanelHandler.GetSprite(PlantSpriteType.Resource01, idBuilding);
		// NOTE: 저장힐 수 있는 재화가 있는지 확인
		StopCoroutine("CheckResource");
		// Stopped first so only one CheckResource loop runs after each refresh; starting it by
		// name is what lets StopCoroutine by name find it.
		StartCoroutine("CheckResource");

	}

	private void SetSaveBtnState(SaveBtnState state)
	{
		// The effect, grayscale and sprite are reapplied only when the state changes.
		if (m_SaveBtnState == state)
		{
			return;
		}

		m_SaveBtnState = state;

		bool enableEffect = false;
		bool activeGrayScale = false;
		// Empty grays the button, Full swaps to GlobalButton_4 and Enable shows the effect; Empty
		// and Enable keep GlobalButton_1.
		SpriteType spriteType = SpriteType.GlobalButton_1;
		switch (state)
		{
			case SaveBtnState.Empty:
				activeGrayScale = true;
				break;

			case SaveBtnState.Full:
				spriteType = SpriteType.GlobalButton_4;
				break;

			case SaveBtnState.Enable:
				enableEffect = true;
				break;
		}

		m_Obj_SaveBtnEffect.SetActive(enableEffect);

		m_GrayScaleGroup_Save.SetActive(activeGrayScale);

		m_Btn_Save.image.sprite = m_GlobalButtonSpriteSet.GetSprite(spriteType);
	}

	// NOTE: 생산량 실시간 정보 처리
	IEnumerator CheckResource()
	{
		GiantPlantData	plantData = m_SlotItem.GetPlantData();

		bool	isStorageFull		= plantData.isStorageFull;
		// Capacity and isStorageFull are read once; only curProduction is read again on each tick.
		int		productCapacity		= m_SlotItem.GetPlantData().productCapacity;
		// NOTE: 생산력이 없는 경우
		if (plantData.activeProductPower <= 0)
		{
			// 생산량
			m_Text_ProductionAmount.text = AL.Util.StringFormat("{0} <color=#ff6000><size=24>/ {1}</size></color>", 0, productCapacity);
			m_ProductionGauge.fillAmount = 0;

			// With no production power the gauge shows 0 and the loop never starts.
			SetSaveBtnState(isStorageFull ? SaveBtnState.Full : SaveBtnState.Empty);

			yield break;
		}

		// NOTE: 저장량이 가득찼다면, UI처리 완료
		if (isStorageFull)
		{
			// Every later state change is guarded by !isStorageFull, so Full stays until the next
			// refresh.
			SetSaveBtnState(SaveBtnState.Full);
		}

		STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();
		while (true)
		{
			int curProduction = plantData.curProduction;

			// 생산량
			m_Text_ProductionAmount.text = AL.Util.StringFormat("{0} <color=#ff6000><size=24>/ {1}</size></color>", curProduction, productCapacity);
			m_ProductionGauge.fillAmount = (float)curProduction / (float)productCapacity;

			// NOTE: 생산량이 가득찬 경우
			if (curProduction >= productCapacity)
			{
				// Reaching capacity ends the loop, and the text keeps its last value until
				// UpdateControls restarts it; with capacity 100, a reading of 100 stops polling.
				if (!isStorageFull)
					SetSaveBtnState(curProduction > 0 ? SaveBtnState.Enable : SaveBtnState.Empty);
				yield break;
			}
			
			// NOTE: 저장버튼이 꽉차지 않았으면
			if (!isStorageFull)
			{
				// NOTE: 획득가능한 재화가 있으면 '활성화', 아니라면 '잠금' 처리
				SetSaveBtnState(curProduction > 0 ? SaveBtnState.Enable : SaveBtnState.Empty);
			}
			
			// Polled once per second of real time.
			yield return waitTime.SetWaitTime(1.0f);
		}
	}
}
