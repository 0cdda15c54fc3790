using UnityEngine;

public class BaseBuildingInfoPopup : PopupUI
{
	[SerializeField]
	private STText		m_TitleText;				// 건물명 텍스트
	[SerializeField]
	private STScrollRect	m_ScrollRect;				// 스크롤 뷰
	[SerializeField]
	private STText		m_ContentText;				// 건물 상세설명 텍스트
	[SerializeField]
	private STImage		m_BuildingImage;			// 건물 이미지
	[SerializeField]
	private SpriteSet	m_BuildingSpriteSet;		// 건물 이미지 스프라이트셋
	
	public override void Show(params object[] values)
	{
		base.Show(values);
		if (values == null)
		{
			return;
		}
		
		int idBaseBuilding = (int)values[0];
		ShowPopup(idBaseBuilding);
		
		CompleteShowAnimation();
	}
	
	public override void Hide(params object[] values)
	{
		base.Hide(values);
		
		CompleteHideAnimation();
	}
	
	public void OnClickClose()
	{
		Hide();
	}
	
	// NOTE: 팝업 화면 세팅
	private void ShowPopup(int idBaseBuilding)
	{
		if (!Datatable.Inst.dtBaseBuilding.ContainsKey(idBaseBuilding))
		{
			return;
		}
		
		Datatable.BaseBuilding dtBaseBuilding = Datatable.Inst.dtBaseBuilding[idBaseBuilding];
		
		// NOTE: 기지건물 이미지 세팅
		int buildingSpirteKey = 91400 + idBaseBuilding;
		m_BuildingImage.sprite = m_BuildingSpriteSet.GetSprite((SpriteType)buildingSpirteKey);
		
		// NOTE: 건물 명 텍스트 세팅
		if (idBaseBuilding == 1)
		{
			// NOTE: 메인건물(본부)의 경우, 기지업그레이드 팝업에서도 열 수 있으므로, 조건 처리한다.
			m_TitleText.text = AL.Util.StringFormat("{0}({1})", dtBaseBuilding.Name, Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, AccountDataStore.instance.hall.level));
		}
		else
		{
			m_TitleText.text = dtBaseBuilding.Name;
		}
		
		// NOTE: 건물 상세설명 텍스트 세팅
		m_ContentText.text = dtBaseBuilding.Desc;
		Canvas.ForceUpdateCanvases();
		m_ScrollRect.SetOneContentHeight(m_ContentText.preferredHeight);
	}
	
}
