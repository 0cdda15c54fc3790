/*
 * Shows a core's details in a tooltip. A CoreInfoItem is created from the prefab generator on
 * first use and reused, then filled with core data. Its content height sizes the background, and
 * the background's scaled height sizes this tooltip before DoAdjustPosition places it using the
 * given width and height.
 */
using AL;
using STExtensions;
using UnityEngine;

public class CoreToolTipItem : DefaultToolTipItem
{
	[SerializeField]
	private STPrefabGenerator m_CoreInfoPrefabGenerator;

	[SerializeField]
	private RectTransform m_BGRectTransform;

	private RectTransform m_ThisRectTransform;

	private CoreInfoItem m_CoreInfoItem;

	private void Awake()
	{
		m_ThisRectTransform = transform as RectTransform;
	}

	public void SetData(GiantCoreData coreData, float width, float height)
	{
		if (m_CoreInfoItem == null)
		{
			m_CoreInfoItem = m_CoreInfoPrefabGenerator.Get<CoreInfoItem>();
		}

		m_CoreInfoItem.SetData(coreData, true);

		m_BGRectTransform.SetHeight(m_CoreInfoItem.contentHeight);
		m_ThisRectTransform.SetHeight(m_BGRectTransform.GetLocalScaledHeight());

		DoAdjustPosition(m_ThisRectTransform, width, height);
	}

	public void SetTargetData(GiantCoreData coreData, float width, float height)
	{
		if (m_CoreInfoItem == null)
		{
			m_CoreInfoItem = m_CoreInfoPrefabGenerator.Get<CoreInfoItem>();
		}

		// Same as SetData, except CoreInfoItem.SetData receives false instead of true.
		m_CoreInfoItem.SetData(coreData, false);

		m_BGRectTransform.SetHeight(m_CoreInfoItem.contentHeight);
		m_ThisRectTransform.SetHeight(m_BGRectTransform.GetLocalScaledHeight());

		DoAdjustPosition(m_ThisRectTransform, width, height);
	}
}
