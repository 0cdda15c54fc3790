/*
 * Shows short slide-in messages through one static instance set in Awake. Every overload, whether
 * reward, text enum, plain string or missing item, builds a string and ends in ShowMessage(string,
 * Vector3). That method skips empty text, moves this object to the given local position and plays
 * the slide item.
 */
using UnityEngine;

public class GlobalSystemRewardMsgHandler : MonoBehaviour
{
    static GlobalSystemRewardMsgHandler s_Instance;
    public static GlobalSystemRewardMsgHandler instance
    {
        get
        {
            return s_Instance;
        }
    }

    [SerializeField]
    private SlideMessageItem m_SlideMessageObject;

    private int m_iCurrentIndex;

    void Awake()
    {
        s_Instance = this;
    }

    public void ShowNotEnoughItemMessage(int idItem)
    {
        string itemName = Datatable.Inst.GetItemName(idItem);
        // The item's name is filled into the shared resource-lack text.
        ShowMessage(Datatable.Inst.GetUIText(UITextEnum.COMMON_RESOURCE_LACK, itemName));
    }

    public void ShowMessage(GiantRewardData reward)
    {
        ShowMessage(GetRewardMsg(reward));
    }

    public void ShowMessage(string msg)
    {
        ShowMessage(msg, Vector3.zero);
    }

	
    public void ShowMessage(GiantRewardData reward, Vector3 position)
    {
        ShowMessage(GetRewardMsg(reward), position);
    }

    public void ShowMessage(UITextEnum textEnum, params object[] textParams)
    {
        string msg = Datatable.Inst.GetUIText(textEnum, textParams);
        ShowMessage(msg, Vector3.zero);
    }

    private string GetRewardMsg(GiantRewardData reward)
    {
        // System resources read as a gain and other rewards as a count. For name N and value 100
        // this gives "N +100" or "N x100".
        return AL.Util.StringFormat(reward.isSystemResource ? "{0} +{1}" : "{0} x{1}", reward.name, reward.value);
    }

    public void ShowMessage(string msg, Vector3 pos)
    {
        // Null or empty text returns early, so nothing moves or plays.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
		// Overloads with no position use Vector3.zero, which moves the message back to the local
		// origin each time.
		transform.localPosition = pos;
		m_SlideMessageObject.Play();
        m_SlideMessageObject.SetDescText(msg);
    }
}
