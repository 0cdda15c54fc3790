/*
 * Drives an exploration button. SetData picks the normal or fever look for a search area and shows
 * its cost. A looping punch rotation can be started and stopped. Clicks reach clickButtonDelegate
 * only when the cost linker's IsCheckBuffEvent is true.
 */
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;

public class ExplorationButtonItem : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_RootRectTransform;

	[SerializeField]
	private STImage m_ButtonImage;

	[SerializeField]
	private UICostButtonLinker m_ExplorationCost;

	[SerializeField]
	private SpriteSet m_ExplorationButtonSpriteSet;

	[SerializeField]
	private GameObject m_NormalObject;

	[SerializeField]
	private GameObject m_FeverObject;

	[SerializeField]
	private STText m_RemainFeverCountText;

	public System.Action clickButtonDelegate;

	private RectTransform m_RectTransformRef;
	public RectTransform rectTransformRef
	{
		get
		{
			return m_RectTransformRef;
		}
	}

	private void Awake()
	{
		// Backs rectTransformRef, which stays null until Awake runs.
		m_RectTransformRef = transform as RectTransform;
	}

	public void SetData(int idSearch)
	{
		GiantFeverData feverData = AccountDataStore.instance.GetFeverData(idSearch);
		int costItemID = Datatable.Inst.GetAreaCostItemID(idSearch);
		// The fever look is used only when fever data exists with a count above 0; otherwise the
		// normal look is shown.
		if (feverData != null && feverData.count > 0)
		{
			m_NormalObject.SetActive(false);
			m_FeverObject.SetActive(true);
			m_RemainFeverCountText.ChangeNumberAnimation(feverData.count, 0.4f);
			m_ButtonImage.sprite = m_ExplorationButtonSpriteSet.GetSprite(SpriteType.ExplorationButton_Fever);
		}
		else
		{
			m_NormalObject.SetActive(true);
			m_FeverObject.SetActive(false);
			m_ButtonImage.sprite = m_ExplorationButtonSpriteSet.GetSprite(SpriteType.ExplorationButton_Normal);
		}

		m_ExplorationCost.SetEnoughCostType(costItemID, Datatable.Inst.GetAreaCost(idSearch));
	}

	public void SetFeverCount(int feverCount)
	{
		m_RemainFeverCountText.ChangeNumberAnimation(feverCount, 0.4f);
	}

	public void PlayLureAnimation()
	{
		// Stopping first kills earlier tweens so loops don't stack and the rotation starts from
		// identity.
		StopLureAnimation();

		// Punches the Z rotation by 12 with 1 passed as the duration, after a 0.5 second delay,
		// and loops without end because loops is -1.
		m_RootRectTransform.DOSTPunchRotation(new Vector3(0, 0, 12), 1f).SetDelay(0.5f).SetLoops(-1);
	}

	public void StopLureAnimation()
	{
		m_RootRectTransform.DOKill();
		m_RootRectTransform.localRotation = Quaternion.identity;
	}

	public void OnClickButton()
	{
		if (m_ExplorationCost.IsCheckBuffEvent == false)
			return;

		if (clickButtonDelegate != null)
			clickButtonDelegate();
	}
}
