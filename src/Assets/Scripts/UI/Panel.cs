using UnityEngine;

/// <summary>
/// PanelManager가 PanelType으로 찾아 보여주는 화면 단위 UI
/// 서브클래스는 Show/Hide를 구현하고 준비가 끝나면 CompleteShowAnimation/CompleteHideAnimation을 호출한다.
/// </summary>
public abstract class Panel : MonoBehaviour
{
	public enum Direction
	{
		Forward,
		Backward,
	}

	[SerializeField] private PanelType m_PanelType;

	protected Direction m_Direction;
	private PanelManager.PanelData m_PanelData;

	public PanelType type { get { return m_PanelType; } }
	public Direction direction { get { return m_Direction; } }

	protected virtual void Awake()
	{
	}

	protected abstract void Show(params object[] values);
	protected abstract void Hide(params object[] values);

	/// <summary>
	/// 백버튼이 눌렸을 때 호출된다. false면 PanelManager가 이전 패널로 돌아간다.
	/// </summary>
	public virtual bool OnCallByBackButtonManager()
	{
		return false;
	}

	public void SetPanelData(PanelManager.PanelData panelData, Direction direction)
	{
		m_PanelData = panelData;
		m_Direction = direction;
	}

	/// <summary>
	/// 패널을 values로 보여준다. (direction이 null이면 방향은 그대로, 보여지고 있는 패널을 새 값으로 다시 보여줄 때)
	/// </summary>
	public void ShowPanelByManager(Direction? direction, params object[] values)
	{
		if (direction.HasValue)
			m_Direction = direction.Value;

		m_PanelData.panelValues = values;

		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		Show(values);
	}

	public void HidePanelByManager()
	{
		Hide(m_PanelData.panelValues);
	}

	/// <summary>
	/// 뒤로 돌아와 다시 보여질 때 Show에 전달될 값을 저장한다.
	/// </summary>
	protected void SavePanelData(params object[] values)
	{
		m_PanelData.panelValues = values;
	}

	protected void CompleteShowAnimation()
	{
		PanelManager.inst.OnCompleteShowPanel(m_PanelData);
	}

	protected void CompleteHideAnimation()
	{
		gameObject.SetActive(false);
		PanelManager.inst.OnCompleteHidePanel(m_PanelData);
	}
}
