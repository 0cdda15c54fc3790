using System;
using UnityEngine;

// 캐릭터(영웅, 자이언트, 타워) 리스트 아이템의 기반 : 얼굴, 레벨, 잠김, 선택, 흑백
public class CharListItem : STScrollRectItem
{
	[SerializeField]
	protected STRawImage m_FaceRawImage = null;
	[SerializeField]
	protected STText m_LevelText = null;
	[SerializeField]
	protected GameObject m_LockObj = null;
	[SerializeField]
	protected GameObject m_SelectObj = null;
	[SerializeField]
	protected STGrayScaleGroup m_GrayScaleGroup = null;
	[SerializeField]
	protected STButton m_Button = null;

	// 아이템을 눌렀을 때
	public event Action<CharListItem> onSelectAction;
	// 아이템을 길게 눌렀을 때
	public Action<CharListItem> onLongClick = null;

	protected bool m_IsLocked = false;

	public virtual int GetID()
	{
		return 0;
	}

	public virtual CHARACTER_TYPE GetCharType()
	{
		return CHARACTER_TYPE.ENDINDEX;
	}

	// 저장한 데이터를 새로 읽어서 다시 보여준다
	public virtual void UpdateData()
	{
	}

	// 데이터를 채우기 전에 컨트롤을 처음 상태로 돌린다
	protected virtual void ResetControl()
	{
	}

	public void SetData(string faceImage, int level, bool isLocked = false, bool isShowLevel = true)
	{
		ResetControl();

		m_IsLocked = isLocked;

		AssetBundleManager.Inst.SetFaceTexture(faceImage, m_FaceRawImage);

		m_LevelText.gameObject.SetActive(isShowLevel);
		if (isShowLevel)
		{
			Giant.Util.SetCommonLevel(m_LevelText, level);
		}

		m_LockObj.SetActive(isLocked);
	}

	public void SetGrayScale(bool isGrayScale)
	{
		m_GrayScaleGroup.SetActive(isGrayScale);
	}

	public void SetButtonMarker(int marker, params int[] addMarkers)
	{
		m_Button.SetMarker(marker, addMarkers);
	}

	public void Selected(bool isSelected = true)
	{
		m_SelectObj.SetActive(isSelected);
	}

	public virtual void Release()
	{
		Selected(false);
	}

	// 리스트를 열 때 자동으로 눌러 줄 수 있는 아이템인지
	public bool IsAutoTouch()
	{
		return gameObject.activeSelf && m_IsLocked == false;
	}

	public void OnClickBtn_Touch()
	{
		if (onSelectAction != null)
		{
			onSelectAction(this);
		}
	}

	public void OnLongClickBtn_Touch()
	{
		if (onLongClick != null)
		{
			onLongClick(this);
		}
	}
}
