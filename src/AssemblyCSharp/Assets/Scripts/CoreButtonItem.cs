/*
 * Button handler that pushes the Core panel onto PanelManager when clicked.
 */
using UnityEngine;

public class CoreButtonItem : MonoBehaviour
{
    public void OnClickCoreButton()
    {
        PanelManager.inst.PushPanel(PanelType.Core);
    }
}
