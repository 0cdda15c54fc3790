/*
 * Shows incoming chat as a short animated line outside the chat window. It subscribes to
 * ChatManager's responseMsgAction only while enabled. Each enable resets the animator, text, talk
 * box and queue. For MESSAGE data it writes the text and plays the animation, then disables the
 * animator when playback completes.
 */
using AL;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExternalMessageItem : MonoBehaviour
{
    [SerializeField] private GameObject m_TalkBoxObj;
    [SerializeField] private STAnimationItem m_AnimationItem;
    [SerializeField] private STText m_TextMessge;

	private Queue<ChatData> m_ChatQueue = new Queue<ChatData>();

    void OnEnable()
    {
        ChatManager.Inst.responseMsgAction += OnResponseMsgAction;
        m_AnimationItem.animator.enabled = false;
        m_TextMessge.text = string.Empty;
        m_TalkBoxObj.SetActive(false);
        // Clearing on enable drops any entries left from a previous enable.
        m_ChatQueue.Clear();
    }

    void OnDisable()
    {
        // Matches the subscription in OnEnable, so a disabled object no longer receives messages.
        ChatManager.Inst.responseMsgAction -= OnResponseMsgAction;
    }

    public void OnResponseMsgAction(ChatData data)
    {
        switch (data.chatFunc)
        {
            case CHAT_FUNC.MESSAGE:
                // Messages of type ALL are shown alone. Others are prefixed with the sender, as in
                // "nickname : message".
                if (data.chatType == CHAT_TYPE.ALL)
                {
                    m_TextMessge.text = data.GetReceiveData.GetMessage();
                }
                else
                {
                    m_TextMessge.text = Util.StringFormat("{0} : {1}", data.GetReceiveData.GetNickname(), data.GetReceiveData.GetMessage());
                }

                m_AnimationItem.animator.enabled = true;

                m_AnimationItem.Play().SetOnCompleteAction(item =>
                {
                    m_AnimationItem.animator.enabled = false;
                });
                break;
        }
    }

    /// <summary>
    /// Shows the next queued entry, with system messages also shown without a nickname. When its
    /// animation completes, it calls itself again through Invoke with no delay, so entries play one
    /// after another. Once the queue is empty it stops the animator.
    /// </summary>
    void PopData()
    {
        if (m_ChatQueue.Count > 0)
        {
            var data = m_ChatQueue.Dequeue();
            if (data.chatType == CHAT_TYPE.ALL || data.chatFunc == CHAT_FUNC.SYSTEM_MSG)
            {
                m_TextMessge.text = data.GetReceiveData.GetMessage();
            }
            else
            {
                m_TextMessge.text = Util.StringFormat("{0} : {1}", data.GetReceiveData.GetNickname(), data.GetReceiveData.GetMessage());
            }
            
            m_AnimationItem.Play().SetOnCompleteAction(item =>
            {
                Invoke("PopData", 0f);
            });
        }
        else
        {
            m_AnimationItem.animator.enabled = false;
        }
    }
}
