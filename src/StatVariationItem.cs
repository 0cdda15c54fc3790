/*
 * Shows a stat difference through one of three texts chosen by sign: increase for positive,
 * decrease for negative, equal for zero.
 */
using Giant;
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;

public class StatVariationItem : MonoBehaviour
{
    [SerializeField]
    private STText m_IncreaseText;

    [SerializeField]
    private STText m_DecreaseText;

    [SerializeField]
    private STText m_EqualText;

    public void SetData(double statVariation, string statString)
    {
        this.m_IncreaseText.gameObject.SetActive(statVariation > 0.0);
        this.m_DecreaseText.gameObject.SetActive(statVariation < 0.0);
        this.m_EqualText.gameObject.SetActive(statVariation == 0.0);
        if (statVariation > 0.0)
        {
            this.m_IncreaseText.text = statString;
            return;
        }
        if (statVariation < 0.0)
        {
            this.m_DecreaseText.text = statString;
            return;
        }
        // The equal text always reads "-" whatever statString is. A NaN variation fails all three
        // tests, so every text stays hidden.
        this.m_EqualText.text = "-";
    }
}
