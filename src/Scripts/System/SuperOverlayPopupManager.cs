/*
 * Runs the base popup manager setup in Awake, then exposes this instance as Inst.
 */
using UnityEngine;

public class SuperOverlayPopupManager : SystemBasePopupManager
{
    private static SuperOverlayPopupManager m_Inst;
    public static SuperOverlayPopupManager Inst { get { return m_Inst; } }

    protected override void Awake()
    {
        base.Awake();
        m_Inst = this;
    }
}
