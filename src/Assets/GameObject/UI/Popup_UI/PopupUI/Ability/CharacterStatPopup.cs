/*
 * Shows one StatCalculator through every HeroStatusInfoLinker under this popup. Awake caches the
 * linkers once. Show takes the calculator from its first argument and hands it to each linker
 * before finishing the show animation. Hide only finishes the hide animation.
 */
using UnityEngine;

public class CharacterStatPopup : PopupUI
{
    private HeroStatusInfoLinker[] m_Linkers = null;
    private StatCalculator m_StatCalculator = null;

    protected override void Awake()
    {
        base.Awake();

        m_Linkers = GetComponentsInChildren<HeroStatusInfoLinker>();
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        // With no argument, the popup still opens, but the linkers keep whatever data they were
        // last given.
        if (!ReferenceEquals(values, null) && values.Length >= 1)
        {
            m_StatCalculator = (StatCalculator)values[0];
            ShowPopup();
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        HidePopup();
    }

    private void ShowPopup()
    {
        for (int i = 0; i < m_Linkers.Length; i++)
        {
            m_Linkers[i].SetData(m_StatCalculator);
        }

        CompleteShowAnimation();
    }

    private void HidePopup()
    {
        CompleteHideAnimation();
    }
}
