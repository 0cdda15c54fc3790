/*
 * Shows a notice's text and closes itself after a given delay. Show needs a notice id, text and
 * delay, all non-null; InitUI stores the id, exposed through IDNotice, and starts a coroutine that
 * waits the delay and calls Hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 공지사항 상세 설명 팝업
/// </summary>
public class TickerInfoPopup : PopupUI
{
    [SerializeField] private Text m_TextDesc;

    private long m_idNotice;

    public long IDNotice { get { return m_idNotice; } }

    public override void Show(params object[] values)
    {
        base.Show(values);
        
        if (values.Length > 2)
        {
            if (values[0] != null && values[1] != null && values[2] != null)
            {
                // The values must be a boxed long and a boxed float exactly; other numeric types
                // fail the unboxing casts.
                InitUI((long)values[0], (string)values[1], (float)values[2]);
            }
        }
        
        CompleteShowAnimation();
    }
    
    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    public void InitUI(long idNotice, string desc, float disappearTime)
    {
        m_idNotice = idNotice;

        m_TextDesc.text = desc;
        StartCoroutine(Disappear(disappearTime));
    }

    private IEnumerator Disappear(float disappearTime)
    {
        yield return new WaitForSeconds(disappearTime);
        Hide();
    }
}
