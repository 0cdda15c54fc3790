/*
 * Shows an evolution star level with its share of the total rate as a one-decimal percentage; for
 * example, rate 3 of totalRate 40 gives "(7.5%)".
 */
using UnityEngine;

public class SummonShopSummonCharacterRateItem : MonoBehaviour
{
    [SerializeField]
    private EvoStarItem m_EvoStarItem = null;

    [SerializeField]
    private STText m_RateText = null;

    public void SetData(int evo, float rate, float totalRate)
    {
        m_EvoStarItem.SetEvo(evo);
        m_RateText.text = AL.Util.StringFormat("({0}%)", new object[] { (100 * rate / totalRate).ToString("N1") });
    }
}
