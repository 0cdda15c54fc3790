/*
 * Shows a short message that fades in, stays, fades out and then hides the popup.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ToastAlarmPopup : PopupUI
{
    [SerializeField]
    private CanvasGroup m_CG_Root;
    [SerializeField]
    private STText m_TextMsg;


    protected override void Awake()
    {
        base.Awake();

        // Starts invisible so nothing shows before the first fade-in.
        m_CG_Root.alpha = 0;
    }

    public override void Show(params object[] values)
    {
        base.Show(values);

        if (values.Length > 0 && values[0] != null)
        {
            ShowToast((string) values[0]);
        }
        
        CompleteShowAnimation();
    }
    
    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    private void ShowToast(string msg)
    {
        m_TextMsg.text = msg;
        m_CG_Root.alpha = 0;

        // Stopping by name before restarting means a new message restarts the timing instead of
        // running two sequences.
        StopCoroutine("IE_ShowToast");
        StartCoroutine("IE_ShowToast");
    }

    private IEnumerator IE_ShowToast()
    {
        yield return null;
        
        // Fade in over 0.1 s, hold 1.8 s, fade out over 0.1 s: about 2 s after the first frame.
        DOVirtual.Float(0, 1, 0.1f, (value) => m_CG_Root.alpha = value);
        yield return new WaitForSeconds(1.8f);
        DOVirtual.Float(1, 0, 0.1f, (value) => m_CG_Root.alpha = value).OnComplete(() => Hide());
    }
}
