/*
 * Shows one grade row of an area's star table: grade title and color, collected over maximum
 * stars, and the percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaStageStarTableItem : MonoBehaviour
{
	[SerializeField] private Text m_TitleText = null;
	[SerializeField] private Text m_StageStarText = null;
	[SerializeField] private Text m_PercentText = null;

	public void SetData(int grade, int stageStar, int maxStar)
	{
		if(grade == 0)
		{
			m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.STAGE_GRADE_BOSS);
			m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Boss);
		}
		else
		{
			m_TitleText.text = Datatable.Inst.GetUIText((UITextEnum)(101200 + grade));
			m_TitleText.color = GlobalDataStore.Inst.GetGameColor((ColorType)(0 + grade - 1));
		}

		m_StageStarText.text = AL.Util.StringFormat("{0} / {1}", stageStar, maxStar);
		m_StageStarText.color = stageStar == maxStar ? GlobalDataStore.Inst.GetGameColor(ColorType.FeverStar) : Color.white;
		// The percentage is truncated, so 2 of 3 stars shows 66% and 1 of 4 shows 25%; the count
		// switches to the star color only when stageStar equals maxStar.
		m_PercentText.text = AL.Util.StringFormat("({0}%)", (int)((float)stageStar / maxStar * 100));
	}
}
