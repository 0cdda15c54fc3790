/*
 * A scroll-list row for one search area that shows its name, boss face, cost and a state chosen
 * from account progress, and passes clicks on to WorldMapHandler. SetData must run first: it
 * caches the components and the area row that every other method reads. Unlocking sends a server
 * request, and only a successful reply switches the row to Normal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AreaListItem : STScrollRectItem
{
	[SerializeField] Text m_NameText = null;
	[SerializeField] STRawImage m_FaceRawImage = null;
	[SerializeField] GameObject m_lockImage = null;
	[SerializeField] STButton m_InfomationBtn = null;
	[SerializeField] UICostButtonLinker m_NormalStateCost = null;
	[SerializeField] GameObject m_UnlockEffect = null;

	public int Search_Area { get{ return m_AreaData.ID; } }

	private StateType m_State = 0;
	[System.Flags]
	private enum StateType {
		None = 0,
		Normal,
		Lock,
		Disable
	}
	/// <summary>
	/// The setter changes visuals only after SetData has cached the button. Any state other than
	/// Normal grays the row and disables the info button.
	/// </summary>
	private StateType State {
		get {
			return m_State;
		}
		set {
			m_State = value;
			if ( m_ThisButton != null ) {
				m_GrayGroup.SetActive( m_State != StateType.Normal );
				m_InfomationBtn.interactable = (m_State == StateType.Normal);
			}
		}
	}

	private Datatable.Search_Area m_AreaData = null;
	private AreaListPanel m_Parent =  null;
	private STButton m_ThisButton = null;
	private STGrayScaleGroup m_GrayGroup = null;

	public void SetData(AreaListPanel main, Datatable.Search_Area Data, int index) {
		m_ThisButton = GetComponent<STButton>();
		m_Parent = main;
		m_AreaData = Data;
		m_GrayGroup = GetComponent<STGrayScaleGroup>();

		// The marker is offset by the row index, so each row gets its own MarkerType.
		m_ThisButton.AddMarker( MarkerType.AreaList + index );

		AssetBundleManager.Inst.SetFaceTexture (Datatable.Inst.GetStageEnemyFaceImage(Data.BossStage), m_FaceRawImage, ImageFillOrigin.Top);

		// The cost is set up before the state branch; SetDis and SetLock then overwrite its text
		// with the unknown-cost string.
		m_NormalStateCost.SetEnoughCostType(SpecialItemID.CovertToDataFieldType(m_AreaData.SearchCostItemID), Datatable.Inst.GetAreaCost(m_AreaData.ID), BUFF_EVENT.NONE);
		if (AccountDataStore.instance.IsExistArea(m_AreaData.ID))//클리어 한 지역일때.
		{
			SetNormal();
		}
		else if (AccountDataStore.instance.IsPossibleUnlockArea(m_AreaData.ID))
		{
			SetLock();
		}
		else
		{
			SetDis();
		}
	}

	public void OnClickInfo()
	{
		WorldMapHandler.inst.ClickEnterAreaItemInfo(m_AreaData.ID);
	}

	public void UnlockAnimation(System.Action onComplete, System.Action<object> onFail)
	{
		DoUnlockArea(onComplete, onFail);
	}

	void DoUnlockArea(System.Action onComplete, System.Action<object> onFail)
	{
		// On failure, the row keeps its current state and only onFail, if given, is called.
		GiantHandler.Inst.doOpenArea(m_AreaData.ID)
			.SetSuccessAction(()=>
			{
				PlayUnlockAnimation(onComplete);
			})
			.SetFailureAction(error =>
			{
				if(onFail != null)
					onFail(error);
			});
	}

	void PlayUnlockAnimation(System.Action onComplete)
	{
		m_UnlockEffect.SetActive(true);
		// The effect hides itself after one second. SetNormal and onComplete run at once instead
		// of waiting for the effect.
		DOVirtual.DelayedCall(1f, () =>
		{
			m_UnlockEffect.SetActive(false);
		});

		SetNormal();

		if (onComplete != null)
			onComplete();
	}

	void SetDis()
	{
		m_NameText.text = Datatable.Inst.GetUIText(UITextEnum.AREA_NOT_YET_READY, Datatable.Inst.GetAreaName(m_AreaData.SearchIDForUnlock));

		string costText = Datatable.Inst.GetUIText(UITextEnum.AREA_COST_DONTKNOW);
		m_NormalStateCost.SetText_Absolte(costText);

		m_FaceRawImage.gameObject.SetActive (false);
		m_lockImage.SetActive (true);
		this.State = StateType.Disable;
	}

	void SetLock()
	{
		m_NameText.text = Datatable.Inst.GetUIText(UITextEnum.AREA_NOT_YET_READY, Datatable.Inst.GetAreaName(m_AreaData.SearchIDForUnlock));

		string costText = Datatable.Inst.GetUIText(UITextEnum.AREA_COST_DONTKNOW);
		m_NormalStateCost.SetText_Absolte(costText);

		m_FaceRawImage.gameObject.SetActive (false);
		m_lockImage.SetActive (true);
		this.State = StateType.Lock;
	}

	void SetNormal()
	{
		m_NormalStateCost.SetEnoughCostType(SpecialItemID.CovertToDataFieldType(m_AreaData.SearchCostItemID), Datatable.Inst.GetAreaCost(m_AreaData.ID), BUFF_EVENT.NONE);
		m_NameText.text = m_AreaData.Name;
		m_FaceRawImage.gameObject.SetActive (true);
		m_lockImage.SetActive (false);
		this.State = StateType.Normal;

	}

	public void OnClickArea()
	{
		switch(m_State)
		{
		case StateType.Normal:
			// A Normal click goes ahead only when the cost linker's IsCheckBuffEvent is true, and
			// it passes 0 as the dungeon id. Lock clicks do nothing.
			if (!m_NormalStateCost.IsCheckBuffEvent)
				return;
			
			WorldMapHandler.inst.ClickEnterAreaItem(AreaEnterItemType.Area, 0, m_AreaData.ID);
			break;
		case StateType.Disable:
			ShowDisableMessage();
			break;
		case StateType.Lock:
			break;
		}
	}

	void ShowDisableMessage()
	{
		string textMessage = string.Empty;

		// Order of checks: no data row gives not-ready; a difficulty-1 area whose unlock area has
		// a clear flag gives the hard-disable text; a missing unlock area gives not-ready;
		// otherwise the message names the unlock area.
		if (!Datatable.Inst.dtSearch_Area.ContainsKey(m_AreaData.ID))
		{
			textMessage = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_NOT_READY_MODE);
		}
		else
		{
			var prevArea = Datatable.Inst.dtSearch_Area[m_AreaData.ID];
			var unlockId = prevArea.SearchIDForUnlock;
			if (prevArea.Difficulty == 1 && AccountDataStore.instance.IsExistAreaClearFlag(unlockId))
			{
				textMessage = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_HARD_DISABLE_MODE);
			}
			else if (!Datatable.Inst.dtSearch_Area.ContainsKey(unlockId))
			{
				textMessage = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_NOT_READY_MODE);
			}
			else
			{
				textMessage = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_DISABLE_MODE, Datatable.Inst.GetAreaName(unlockId));
			}
		}

		GlobalSystemRewardMsgHandler.instance.ShowMessage(textMessage);
	}
}
