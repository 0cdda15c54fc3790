/*
 * Writes one configured stat, formatted by StatCalculator from m_StatType and m_Stat, into the
 * Text on the same GameObject; SetData needs Awake to have cached that Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroStatusInfoLinker : MonoBehaviour
{
    [SerializeField]
    private STAT_TYPE m_StatType;

    [SerializeField]
    private int m_Stat;

    private Text m_Text;
        
    void Awake()
    {
        m_Text = this.gameObject.GetComponent<Text>();        
    }

    public void SetData(StatCalculator statCalculator)
    {        
        m_Text.text = statCalculator.GetStatValueString(m_StatType, m_Stat);
    }
}
