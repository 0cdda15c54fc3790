/*
 * Shows one support hero slot, or an empty marker when there is no hero to show. A hero counts as
 * present only when its data is non-null and its level is above 0. The hero view is created on
 * first use under this object and then reused, being hidden or shown in later calls.
 */
using UnityEngine;

public class ArenaSupportItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GameFormEditCharListItemPrefab = null;

    [SerializeField]
    private GameObject m_EmptyObject = null;

    private GameFormEditCharListItem m_GameFormEditCharListItem = null;

    public void SetData(GiantHeroData data)
    {
        // The item turns itself on every time, whether a hero or the empty marker ends up showing.
        gameObject.SetActive(true);

        if (data != null && data.level > 0)
        { 
            m_EmptyObject.SetActive(false);

            if (m_GameFormEditCharListItem == null)
            {
                // Created once and kept, so later calls only rebind the existing view instead of
                // adding another child.
                m_GameFormEditCharListItem = Giant.Util.MakeItem(m_GameFormEditCharListItemPrefab, transform, false).GetComponent<GameFormEditCharListItem>();
            }

            m_GameFormEditCharListItem.gameObject.SetActive(true);
            m_GameFormEditCharListItem.SetData(data, true);

            return;
        }

        // Hides any view left from an earlier hero, so a stale hero is not shown beside the empty
        // marker.
        if (m_GameFormEditCharListItem != null)
        {
            m_GameFormEditCharListItem.gameObject.SetActive(false);
        }

        m_EmptyObject.SetActive(true);
    }
}
