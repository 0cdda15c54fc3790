/*
 * Shows a check box state by tinting the box image with a color that GlobalDataStore looks up by
 * ColorType, and shows the check icon only when the box is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICheckBox : MonoBehaviour
{
    [SerializeField]
    private GameObject m_IconCheck;
    [SerializeField]
    private Image m_ImageBox;

    [SerializeField]
    private ColorType m_ColorBoxOn = ColorType.Rank2;
    [SerializeField]
    private ColorType m_ColorBoxOff = ColorType.Disable;

    public void SetCheckBoxOn(bool value)
    {
        if (value)
        {
            m_ImageBox.color = GlobalDataStore.Inst.GetGameColor(m_ColorBoxOn);
            m_IconCheck.SetActive(true);
        }
        else
        {
            m_ImageBox.color = GlobalDataStore.Inst.GetGameColor(m_ColorBoxOff);
            m_IconCheck.SetActive(false);
        }
    }

    /// <summary>
    /// Uses ColorType.Disable directly rather than m_ColorBoxOff, so it looks the same as
    /// SetCheckBoxOn(false) unless the inspector sets a different off color.
    /// </summary>
    public void SetDisable()
    {
        m_ImageBox.color = GlobalDataStore.Inst.GetGameColor(ColorType.Disable);
        m_IconCheck.SetActive(false);
    }
}
