// 튜토리얼이 버튼을 찾는 마커 번호 중 탐험 조각(카드)의 것
public static class DGMarkerPieceItem
{
	public enum MarkType
	{
		// + 탐험 카드 카테고리
		CLICK_EP_CARD = Constant.Marker_Exploration_Category,
	}
}
