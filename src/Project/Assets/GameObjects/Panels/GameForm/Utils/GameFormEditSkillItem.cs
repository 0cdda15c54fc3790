/*
 * One skill row that sizes itself to its text. Awake reads two gaps from the prefab layout: the
 * name's distance from the top, and the space between the bottom of the name and the top of the
 * description. UpdatePosAndSize places the description below the name's preferred height and sets
 * the row height so the top gap is repeated below the description.
 */
using UnityEngine;

public class GameFormEditSkillItem : MonoBehaviour
{
	[SerializeField]
	private STRawImage m_SkillIconImage;

	[SerializeField]
	private STText m_SkillNameText;

	[SerializeField]
	private STText m_SkillDescText;

	private float m_SkillNameTextPaddingTop;

	private float m_SkillDescTextPaddingTop;

	public RectTransform rectTransformRef { get; private set; }

	private void Awake()
	{
		rectTransformRef = base.transform as RectTransform;
		RectTransform rectTransform = m_SkillNameText.rectTransform;
		m_SkillNameTextPaddingTop = 0f - rectTransform.anchoredPosition.y;
		// Uses the name text's preferred height as it is when Awake runs.
		m_SkillDescTextPaddingTop = 0f - m_SkillDescText.rectTransform.anchoredPosition.y + rectTransform.anchoredPosition.y - m_SkillNameText.preferredHeight;
	}

	public void SetData(Datatable.ActiveSkill activeSkill, int skillLv)
	{
		m_SkillIconImage.AsyncLoadTexture(activeSkill.Icon);
		m_SkillNameText.text = activeSkill.SkillName();
		m_SkillDescText.text = Giant.Util.GetActiveSkillDesc(activeSkill, skillLv);
		UpdatePosAndSize();
	}

	private void UpdatePosAndSize()
	{
		RectTransform rectTransform = m_SkillDescText.rectTransform;
		Vector2 anchoredPosition = rectTransform.anchoredPosition;
		anchoredPosition.y = m_SkillNameText.rectTransform.anchoredPosition.y - m_SkillNameText.preferredHeight - m_SkillDescTextPaddingTop;
		rectTransform.anchoredPosition = anchoredPosition;
		Vector2 sizeDelta = rectTransformRef.sizeDelta;
		// Example: name at y -10 with height 20 and a gap of 5 puts the description at -35; a
		// description 40 high gives a row height of 35 + 40 + 10 = 85.
		sizeDelta.y = 0f - anchoredPosition.y + m_SkillDescText.preferredHeight + m_SkillNameTextPaddingTop;
		rectTransformRef.sizeDelta = sizeDelta;
	}
}
