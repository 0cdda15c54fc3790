/*
 * Fills a UI label with the app version and the config type, e.g. "v 1.2 ()" when no type is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VersionLinker : MonoBehaviour
{
    [SerializeField] private Text m_Text_Version;
    
    private IEnumerator Start()
    {
        // Waits one frame before writing the label.
        yield return null;
        m_Text_Version.text = AL.Util.StringFormat("v {0} ({1})", new object[] { Application.version, Global.cfg.GetString("type", string.Empty) });
    }
}
