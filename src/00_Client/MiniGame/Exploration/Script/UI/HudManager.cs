using System;
using UnityEngine;

/// <summary>
/// 화면 위쪽 HUD : 패널 제목, 백버튼 안내 연출, 탐색 재화 표시
/// </summary>
public class HudManager : MonoBehaviour
{
	[Serializable]
	public class HudObject
	{
		public HudType type;
		public GameObject hudObject;
	}

	[SerializeField] private STText m_TitleText;
	[SerializeField] private GameObject m_BackButtonAnimationObject;
	[SerializeField] private HudObject[] m_HudObjects;

	private static HudManager m_Inst;
	public static HudManager inst { get { return m_Inst; } }

	private void Awake()
	{
		m_Inst = this;
	}

	public void SetTitle(string title)
	{
		m_TitleText.text = title;
	}

	/// <summary>
	/// 새로 열 수 있는 지역이 있으면 백버튼에 안내 연출을 켠다.
	/// </summary>
	public void CheckBackButtonAnimation()
	{
		m_BackButtonAnimationObject.SetActive(Datatable.Inst.IsExistPossibleUnlockSearchArea());
	}

	/// <summary>
	/// 해당 HUD를 켜고(끄고), 켤 때는 나머지 HUD를 끈다.
	/// </summary>
	public void SetActiveHudObject(HudType hudType, bool isActive = true)
	{
		for (int i = 0; i < m_HudObjects.Length; i++)
		{
			if (m_HudObjects[i].type == hudType)
				m_HudObjects[i].hudObject.SetActive(isActive);
			else if (isActive)
				m_HudObjects[i].hudObject.SetActive(false);
		}
	}
}
