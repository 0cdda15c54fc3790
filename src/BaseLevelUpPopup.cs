/*
 * Plays the level-up popup as an Animator sequence that pauses at named animation events. Show
 * fills the level text and treasure chest, then activates the animation object. The
 * "Show_TextLicense" event stops the Animator while a coroutine lays out one pooled item for each
 * limit that rose this level, then restarts it. The "Show_TresureBoxOpen" event claims the chest
 * reward, and its callback enables the background button and completes the show. Hide returns the
 * pooled rows and items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseLevelUpPopup : PopupUI
{
	/// <summary>
	/// Items per row. With 2 and three raised limits, the first row holds Energy and Ether and a
	/// second row holds DungeonToken.
	/// </summary>
	public int m_MaxWealthColumn = 2;
	
	[SerializeField]
	private GameObject			m_AnimationObject;			// 애니메이션 오브젝트
	[SerializeField]
	private STText				m_LevelText;				// 개인 레벨 텍스트
	[SerializeField]
	private STAnimationEventer	m_AnimationEventer;			// 애니메이션 이벤터
	
	[SerializeField]
	private Animator			m_Animator;					// 팝업 애니메이터
	[SerializeField]
	private ChestTreasureBoxItem	m_ChestTreasureBoxItem;		// 보물상자 아이템
	
	[SerializeField]
	private GameObject	m_ScreenButtonObject;				// 배경 터치 오브젝트
	
	[SerializeField]
	private Transform	m_WealthItemRoot;					// 재화 아이템 루트
	[SerializeField]
	private GameObject	m_WealthItemListPrefab;				// 재화 아이템 프리팹
	[SerializeField]
	private GameObject	m_WealthItemRowPrefab;					// 재화 아이템 행 프리팹
	
	/// <summary>
	/// Filled on each event by ShowIncreaseWealthAnimation and read by ShowAnimation, in the order
	/// Energy, Ether, DungeonToken.
	/// </summary>
	private List<BaseLevelUpLicenseType> m_IncreaseItemList = new List<BaseLevelUpLicenseType>();
	private List<GameObject> m_ListWealthRowItem = new List<GameObject>();
	private List<BaseLevelUpIncreaseLicenseLinker> m_ListWealthItem = new List<BaseLevelUpIncreaseLicenseLinker>();
	
	protected override void Awake()
	{
		base.Awake();
		
		m_AnimationEventer.SetOnAnimationEventAction(OnAnimationCB);
		
		m_AnimationObject.SetActive(false);
	}
	
	public override void Show(params object[] values)
	{
		base.Show(values);
		
		m_ScreenButtonObject.SetActive(false);
		m_LevelText.text = PlayerDataStore.PlayerData.PlayerLv.ToString();
		
		m_ChestTreasureBoxItem.Init();
		m_ChestTreasureBoxItem.SetTreasureChest(AccountDataStore.instance.treasureChest);
		
		m_AnimationObject.SetActive(true);
	}
	
	public override void Hide(params object[] values)
	{
		base.Hide(values);
		
		m_AnimationObject.gameObject.SetActive(false);
		
		// Returns every pooled row and item and empties both lists, so the next Show starts with
		// nothing left over.
		ClearWealthItems();
		
		CompleteHideAnimation();
	}
	
	private void ClearWealthItems()
	{
		foreach (GameObject obj in m_ListWealthRowItem)
		{
			GameObjectPool.Push(obj);
		}
		m_ListWealthRowItem.Clear();
		
		
		foreach (BaseLevelUpIncreaseLicenseLinker item in m_ListWealthItem)
		{
			GameObjectPool.Push(item.gameObject);
		}
		m_ListWealthItem.Clear();
	}
	
	public override bool WillHidePopupByBackButtonManager()
	{
		// The back button closes the popup only after the chest reward callback has activated the
		// background button.
		return m_ScreenButtonObject.activeInHierarchy;
	}
	
	public void OnAnimationCB(string animationStr)
	{
		if (animationStr == "Show_TextLicense")
		{
			// NOTE: 재화 아이템 연출 시작
			ShowIncreaseWealthAnimation();
		}
		else if (animationStr == "Show_TresureBoxOpen")
		{
			ShowTresureBoxRewardItem();
		}
	}
	
	// NOTE: 재화 아이템 연출 시작
	private void ShowIncreaseWealthAnimation()
	{
		// NOTE: 애니메이션 중단
		m_Animator.enabled = false;

		int currentLevel = PlayerDataStore.PlayerData.PlayerLv;
		// Compares the previous level with the current one, so a row at PlayerLv - 1 must exist;
		// at level 5, rows 4 and 5 are read. Only a strictly larger limit counts as raised.
		Datatable.LevelData beforeLevelUpLevelData = Datatable.Inst.dtLevelData[currentLevel - 1];
		Datatable.LevelData afterLevelUpLevelData = Datatable.Inst.dtLevelData[currentLevel];
		
		bool isChangeMaxEnergyCharge = afterLevelUpLevelData.MaxEnergyCharge > beforeLevelUpLevelData.MaxEnergyCharge;
		bool isChangeMaxEther = afterLevelUpLevelData.MaxEther > beforeLevelUpLevelData.MaxEther;
		bool isChangeMaxDungeonToken = afterLevelUpLevelData.MaxDungeonToken > beforeLevelUpLevelData.MaxDungeonToken;
		
		m_IncreaseItemList.Clear();
		
		if (isChangeMaxEnergyCharge == true)
		{
			m_IncreaseItemList.Add(BaseLevelUpLicenseType.Energy);
		}
		
		if (isChangeMaxEther == true)
		{
			m_IncreaseItemList.Add(BaseLevelUpLicenseType.Ether);
		}
		
		if (isChangeMaxDungeonToken == true)
		{
			m_IncreaseItemList.Add(BaseLevelUpLicenseType.DungeonToken);
		}

		// Started by name, so renaming ShowAnimation breaks this call.
		StartCoroutine("ShowAnimation");
	}
	
	private IEnumerator ShowAnimation()
	{
		// A first row is always taken, even when no limit rose; then the loop adds nothing and the
		// Animator resumes at once.
		GameObject currentRow = GameObjectPool.Pop(m_WealthItemRowPrefab, false, m_WealthItemRoot);
		m_ListWealthRowItem.Add(currentRow);
		
		int columCnt = 0;
		foreach (BaseLevelUpLicenseType type in m_IncreaseItemList)
		{
			// NOTE: 한 행에 표현되는 최대갯수보다 크거나 같으면 행을 추가한다.
			if (columCnt >= m_MaxWealthColumn)
			{
				currentRow = GameObjectPool.Pop(m_WealthItemRowPrefab, false, m_WealthItemRoot);
				m_ListWealthRowItem.Add(currentRow);
				
				columCnt = 0;
			}
			
			BaseLevelUpIncreaseLicenseLinker obj = GameObjectPool.Pop(m_WealthItemListPrefab, false, currentRow.transform).GetComponent<BaseLevelUpIncreaseLicenseLinker>();
			obj.SetData(type);
			m_ListWealthItem.Add(obj);
			
			columCnt++;
			
			// Waits on each item's Show before placing the next, so items appear one at a time.
			yield return obj.Show();
		}
		
		// NOTE: 애니메이션 재개
		m_Animator.enabled = true;
	}

	private void ShowTresureBoxRewardItem()
	{
		m_ChestTreasureBoxItem.GetReward(() =>
		{
			m_ScreenButtonObject.SetActive(true);
			CompleteShowAnimation();
		});
	}
}
