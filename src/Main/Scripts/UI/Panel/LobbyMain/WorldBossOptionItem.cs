/*
 * Shows one world boss option row: the buff icon from AssetBundleManager and the option's
 * value-based description.
 */
using UnityEngine;

public class WorldBossOptionItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    STImage m_Image;

    [SerializeField]
    STText m_Desc;
    #endregion

    #region Public Methods

    /// <summary>
    /// 월드보스의 옵션정보를 설정해줍니다.
    /// </summary>
    /// <param name="data"></param>
    public void SetData(Datatable.WorldBossOption data)
    {
        m_Image.sprite = AssetBundleManager.Inst.GetBuffIcon(data.Icon);
        m_Desc.text = data.DescByValue();
    }
    #endregion
}
