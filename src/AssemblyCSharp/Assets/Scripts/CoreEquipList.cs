/*
 * Stores a close callback from its owner and invokes it, if one is set, when the close button is
 * clicked.
 */
using UnityEngine;

public class CoreEquipList : MonoBehaviour
{
    System.Action m_OnClickHide;

    public void SetOnClickClose( System.Action onClickHide )
    {
        m_OnClickHide = onClickHide;
    }

    public void	OnClickCloseButton()
    {
        if ( m_OnClickHide != null )
            m_OnClickHide();
    }
}
