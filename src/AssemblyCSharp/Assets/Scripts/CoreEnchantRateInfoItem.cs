/*
 * Shows a core's enchant bonus: the preformatted rate string followed by a percent sign, and a
 * gauge filled from the numeric rate.
 */
using AL;
using UnityEngine;
using UnityEngine.UI;

public class CoreEnchantRateInfoItem : MonoBehaviour
{
    [SerializeField]
    private STText              m_CurrentBonusRateText;

    [SerializeField]
    private STGauge             m_BonusGauge;

    public void SetData( GiantCoreData coreData )
    {
        m_CurrentBonusRateText.text = Util.StringFormat( "{0}%", coreData.enchantBonusRateString );
        m_BonusGauge.fillAmount = coreData.enchantBonusRate;
    }
}
