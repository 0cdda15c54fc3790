/*
 * Base class for tutorial event UI items. Subclasses override Show and Hide, and call
 * CallNextAction to run the action set through SetNextAction.
 */
using UnityEngine;

using STExtensions;

public class UITutorialEventItem : MonoBehaviour
{
	protected RectTransform m_RectTransformRef;
	private System.Action m_NextAction;

	public virtual bool isShow
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	public RectTransform rectTransform
	{
		get
		{
			if (m_RectTransformRef == null)
			{
				// The cast yields null if this object has no RectTransform, and in that case the
				// lookup repeats on every call.
				m_RectTransformRef = transform as RectTransform;
			}
			return m_RectTransformRef;
		}
	}

	public UITutorialEventItem SetNextAction(System.Action nextAction)
	{
		m_NextAction = m_NextAction.AppendOrClear(nextAction);
		return this;
	}

	public virtual void Show(params object[] values)
	{
	}

	public virtual void Hide(params object[] values)
	{
	}

	public virtual void OnClickSkip()
	{
		Hide();
		UITutorialEventManager.instance.Skip(true);
	}

	protected void CallNextAction()
	{
		if (m_NextAction != null)
		{
			m_NextAction();
		}
	}
}
