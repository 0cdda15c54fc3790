/*
 * Base for the arena sub-pages, holding a callback that lets a page ask its owner to refresh the
 * panel.
 */
using System;

using UnityEngine;

public class ArenaSubPageBase : MonoBehaviour
{
    protected Action m_UpdatePanel = null;

    public void SetOnUpdatePanel(Action updatePanel)
    {
        m_UpdatePanel = updatePanel;
    }
}
