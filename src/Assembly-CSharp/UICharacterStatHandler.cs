/*
 * Shows character stats by handing a StatCalculator to every HeroStatusInfoLinker found under this
 * object in Awake. Init must supply the calculator before UpdateData. Each refresh also scrolls
 * the content back to its origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharacterStatHandler : UICharacterSubPageHandler
{
    [SerializeField] private RectTransform m_ContentRectTransform = null;

    private HeroStatusInfoLinker[] m_Linkers = null;
    private StatCalculator m_StatCalculator = null;

    protected override void Awake()
    {
        base.Awake();

        m_Linkers = GetComponentsInChildren<HeroStatusInfoLinker>();
    }

    public override void UpdateData()
    {
        UpdateControls();
    }

    public void Init(StatCalculator statCalculator)
    {
        m_StatCalculator = statCalculator;
    }

    private void UpdateControls()
    {
        for (int i = 0; i < m_Linkers.Length; i++)
        {
            m_Linkers[i].SetData(m_StatCalculator);
        }

        m_ContentRectTransform.anchoredPosition = Vector2.zero;
    }
}
