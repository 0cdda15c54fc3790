/*
 * Keeps the hero list's role and group filter. It opens the filter popup with the current choice
 * and updates the two label texts. It then hides scroll items whose hero does not match. An
 * empty-state object shows when nothing is left.
 */
using UnityEngine;

//영웅 리스트  정렬, 필터 핸들러
public class HeroFilterHandler : MonoBehaviour
{
    [SerializeField] STText m_FilterRoleText;
    [SerializeField] STText m_FilterGroupText;
    [SerializeField] HeroFilterPopup m_HeroFilterPopupPrefab;
    [SerializeField] STScrollRect m_ScrollRect;
    [SerializeField] GameObject m_EmptyObj;
    ROLE m_CurrentRoleType;
    GROUP m_CurrentGroupType;


    public void OnClickBtn_Filter()
    {
        PanelManager.inst.ShowPopup(m_HeroFilterPopupPrefab, m_CurrentRoleType, m_CurrentGroupType)
        .SetOnApplyAction(OnFilterApply);
    }

    //필터 팝업에서 확인 눌렀을때
    void OnFilterApply(HeroFilterFlag flag)
    {

        // Re-filters only when the popup returns a different role or group. Confirming the same
        // choice leaves the list and its scroll position unchanged.
        if ((int)m_CurrentRoleType != flag.roleType || (int)m_CurrentGroupType != flag.groupType)
        {
            Filtering((ROLE)flag.roleType, (GROUP)flag.groupType);
        }
    }

    //필터 타입 변경 
    public void Filtering(ROLE roleType, GROUP groupType)
    {
        m_CurrentRoleType = roleType;
        m_CurrentGroupType = groupType;

		// The label id is a fixed id for NONE and otherwise an offset plus the enum value. For
		// example, a role value of 2 reads UI text 101102.
		m_FilterRoleText.text = Datatable.Inst.GetUIText((UITextEnum)(roleType == ROLE.NONE ? 3024 : 101100 + (int)roleType));
		m_FilterGroupText.text = Datatable.Inst.GetUIText((UITextEnum)(groupType == GROUP.NONE ? 3025 : 101000 + (int)groupType));


        Filtering();
    }

    //필터 조건에 맞게 스크롤 리스트 정돈 
    public void Filtering()
    {
        m_ScrollRect.Filter(delegate (STScrollRectItem item) {
            return IsFilterOk((item as HeroListItem).GetHeroData());
        });
        // Jumps back to the first item after every filter, so a shorter list is not left scrolled
        // past its end.
        m_ScrollRect.ScrollToFirst();
        m_EmptyObj.SetActive(m_ScrollRect.count == 0);
    }

    //필터 조건에 맞는지 체크
    bool IsFilterOk(GiantHeroData data)
    {
        // A value of 0 means no restriction for that field. Both checks must pass, so role and
        // group combine with AND.
        if ((int)m_CurrentRoleType != 0 && data.role != (int)m_CurrentRoleType)
        {
            return false;
        }

        if ((int)m_CurrentGroupType != 0 && data.group != (int)m_CurrentGroupType)
        {
            return false;
        }

        return true;
    }
}
