/*
 * Shows NPC speech bubbles. The bubble chosen by NPCSpeechType's integer value is activated, given
 * its text, and popped by scaling up to 1.1 over 0.2 s and back to 1.0 over 0.1 s. Both arrays are
 * indexed by that value, so their order has to follow the enum. Hide deactivates every bubble.
 */
using DG.Tweening;
using GiantAPI;
using STDOTweenExtensions;
using UnityEngine;

public class NPCSpeechItem : MonoBehaviour
{
    [SerializeField] private STText[] m_SpeechTexts = null;

    [SerializeField] private RectTransform[] m_SpeechRectTransforms = null;

    public void ShowSpeech(int idEventAction, NPCSpeechType type)
    {
        ShowSpeech(GetEventActionString(idEventAction), type);
    }

    public void Hide()
    {
        for(int i = 0;  i < m_SpeechRectTransforms.Length; ++i) {
            m_SpeechRectTransforms[i].gameObject.SetActive(false);
        }
    }

    private string GetEventActionString(int idEventAction)
    {
        // A missing or empty event action group gives an empty string, so the bubble still opens
        // with no text. Otherwise the first entry's dialog is used.
        if(!Datatable.Inst.dtEventActionGroups.ContainsKey(idEventAction) || Datatable.Inst.dtEventActionGroups[idEventAction].Count < 1) {
            return string.Empty;
        }

        return Datatable.Inst.dtEventActionGroups[idEventAction][0].DialogText;
    }

    public void ShowSpeech(string content, NPCSpeechType type)
    {
        m_SpeechRectTransforms[(int)type].gameObject.SetActive(true);
        m_SpeechTexts[(int)type].text = content;
        PopAnimation(m_SpeechRectTransforms[(int)type]);
    }

    private Sequence PopAnimation(RectTransform rectTransform)
    {
        var seq = DOTween.Sequence();
        seq.Append(rectTransform.DOScaleXY(1.1f, 0.2f));
        seq.Append(rectTransform.DOScaleXY(1.0f, 0.1f));

        return seq;
    }
}
