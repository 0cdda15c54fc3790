/*
 * Runs the community popup's two tabs, channel chat and guild chat, on top of the shared
 * ChatManager message store. Show picks the guild tab for guild members, calls ConnectWS and shows
 * any active fixed notice, and while enabled the popup listens to ChatManager's message and
 * guild-notice events. Each incoming message or tab switch calls UpdateUI. UpdateUI filters the
 * manager's list through CheckShowData, trims it to the manager's maximum and rebuilds the
 * matching scroll view through MakeChatItem. Sending goes through ChatManager, and the input box
 * is cleared only when a MESSAGE the user wrote arrives through OnResponseMsgAction. LateUpdate
 * lifts the whole panel above the on-screen keyboard while either input field has focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CommunityPopup : PopupUI
{
    [SerializeField] private InputField m_ChatInputField;
    [SerializeField] private InputField m_GuildChatInputField;
    [SerializeField] private GameObject m_GuildChatInputGroup;
    [SerializeField] private Text m_TextChannel;
    [SerializeField] private TabButtonGroup m_TabButtonGroup;
    [SerializeField] private GameObject m_ObjectChat;
    [SerializeField] private GameObject m_ObjectGuild;
    [SerializeField] private GuildFinderPopup m_GuildFinderPrefab;
    [SerializeField] private GuildCreatorPopup m_GuildCreatorPrefab;
    [SerializeField] private GuildInfoPopup m_GuildInfoPopupPrefab;
    [SerializeField] private ChannelSettingPopup m_ChannelSelectPopupPrefab;
    [SerializeField] private GameObject m_GuildName;
    [SerializeField] private GameObject m_GuildEmpty;
    [SerializeField] private Text m_TextGuildName;
    [SerializeField] private STChatScrollRect m_ChatScroll;
    [SerializeField] private STChatScrollRect m_GuildChatScroll;
    [SerializeField] private ChatMyComment m_ChatMyCommentPrefab;
    [SerializeField] private ChatComment m_ChatCommentPrefab;
    [SerializeField] private ChatListMessage m_ChatLiveMessagePrefab;
    [SerializeField] private ChatSystemMessage m_ChatSystemMsgPrefab;
    [SerializeField] private ChatNoticeMessage m_ChatNoticeMsgPrefab;
    [SerializeField] private GameObject m_ObjectFixedNotice;
    [SerializeField] private GameObject m_ObjectGuildNotice;
    [SerializeField] private Text m_TextFixedNotice;

    /// <summary>
    /// Filtered snapshots of ChatManager's lists, rebuilt by UpdateUI. The scroll views' item
    /// factories index into them, so they must stay in step with the count passed to InitChatList.
    /// </summary>
    private List<ChatData> m_NormalChatList = new List<ChatData>();
    private List<ChatData> m_GuildChatList = new List<ChatData>();

    /// <summary>
    /// Panel X captured in Start, so keyboard lifting changes only Y.
    /// </summary>
    private float m_RectTransformOrgPosX;
    /// <summary>
    /// Current Y lift in canvas units, which is the keyboard height plus INPUTBOX_HEIGHT. Zero
    /// means the panel sits at rest.
    /// </summary>
    private float m_CurrentKeyboardHeight;
    private const float INPUTBOX_HEIGHT = 170f;

    /// <summary>
    /// Callback handed in as the first Show argument. It is invoked to tell the owner to clear its
    /// guild notice badge.
    /// </summary>
    private System.Action m_HideGuildNotiAction;

    protected override void Start()
    {
        m_CurrentKeyboardHeight = 0f;
        // Read once before any keyboard shift, so every later reset returns to the original X.
        m_RectTransformOrgPosX = rectTransformRef.anchoredPosition.x;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The limit comes from the settings table and is applied again on every enable.
        m_ChatInputField.characterLimit = Datatable.Inst.settingData.ChatInputLimit;
        m_GuildChatInputField.characterLimit = Datatable.Inst.settingData.ChatInputLimit;

        m_ChatInputField.onValidateInput = CheckValidateInput;
        m_GuildChatInputField.onValidateInput = CheckValidateInput;

        // onEndEdit fires whenever editing ends, including when focus is lost, so these listeners
        // send whatever text is in the field. OnDisable removes them, so enabling again does not
        // stack duplicates.
        m_ChatInputField.onEndEdit.AddListener((a) =>
        {
            SubmitChatCallBack();
        });
        m_GuildChatInputField.onEndEdit.AddListener((a) =>
        {
            SubmitGuildChatCallBack();
        });

        // Restores the badge from ChatManager's state, since guild notices raised while the popup
        // was disabled were not heard by OnReceiveGuildNoti.
        m_ObjectGuildNotice.SetActive(ChatManager.Inst.IsOnGuildChatNotice());

        // These subscriptions are paired with the removals in OnDisable.
        ChatManager.Inst.responseMsgAction += OnResponseMsgAction;
        ChatManager.Inst.guildNotiAction += OnReceiveGuildNoti;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_ChatInputField.onEndEdit.RemoveAllListeners();
        m_GuildChatInputField.onEndEdit.RemoveAllListeners();

        ChatManager.Inst.responseMsgAction -= OnResponseMsgAction;
        ChatManager.Inst.guildNotiAction -= OnReceiveGuildNoti;
    }

    private char CheckValidateInput(string text, int charIndex, char addedChar)
    {
        // Returning '\0' from onValidateInput makes Unity's InputField drop the character. As a
        // result, surrogate halves, such as those making up many emoji, are never typed, and every
        // other character passes through unchanged.
        if (char.IsSurrogate(addedChar) == true)
        {
            addedChar = '\0';
        }

        return addedChar;
    }

    public override void Show(params object[] values)
    {
        base.Show();

        // The optional first argument must be a System.Action, or the cast throws.
        if(values.Length > 0 && values[0] != null)
        {
            m_HideGuildNotiAction = (System.Action)values[0];
        }

        m_TabButtonGroup.Init(OnTabButtonCallBack);
        // Registers OnTabButtonCallBack, then selects the guild tab for guild members and the
        // channel tab otherwise.
        m_TabButtonGroup.OnTouchTabButton((int)(AccountDataStore.instance.IsOnGuildMembership() == true ? CommunityTab.GUILD : CommunityTab.CHAT));

        ChatManager.Inst.ConnectWS();

        ShowFixedNotice();
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide();

        // Tells the owner to clear its badge only once ChatManager reports no pending guild
        // notice.
        if(ChatManager.Inst.IsOnGuildChatNotice() == false && m_HideGuildNotiAction != null)
        {
            m_HideGuildNotiAction();
        }

        CompleteHideAnimation();
    }

    private void ShowFixedNotice()
    {
        // Hidden first. A Special or Guide notice shows it when its stopActivation is zero and its
        // start and end dates strictly bracket server time. With several matches, the last one's
        // message remains.
        m_ObjectFixedNotice.SetActive(false);

        foreach(NoticeData data in ChatManager.Inst.noticeDataList)
        {
            if (data.noticeType == NoticeType.Special || data.noticeType == NoticeType.Guide)
            {
                if(data.stopActivation == 0L && data.startDate < GiantHandler.Inst.serverTime && data.endDate > GiantHandler.Inst.serverTime)
                {
                    m_ObjectFixedNotice.SetActive(true);
                    m_TextFixedNotice.text = data.GetMessage();
                }
            }
        }
    }

    public void LateUpdate()
    {
        // While either field is focused, the panel is moved up whenever the measured keyboard
        // height differs from the stored value. For example, a keyboard of 768 canvas units gives
        // a Y of 768 + 170 = 938, which leaves room for the input box.
        if (m_ChatInputField.isFocused == true || m_GuildChatInputField.isFocused == true)
        {
            float keyboardHeight = GetKeyboardHeight();

            if (m_CurrentKeyboardHeight != keyboardHeight)
            {
                m_CurrentKeyboardHeight = GetKeyboardHeight();

                m_CurrentKeyboardHeight += INPUTBOX_HEIGHT;

                rectTransformRef.anchoredPosition = new Vector2(m_RectTransformOrgPosX, m_CurrentKeyboardHeight);
            }
        }
        else if (m_CurrentKeyboardHeight != 0f)
        {
            if (m_CurrentKeyboardHeight != 0f)
            {
                rectTransformRef.anchoredPosition = new Vector2(m_RectTransformOrgPosX, 0f);
            }

            m_CurrentKeyboardHeight = 0f;
        }
    }

    private void OnReceiveGuildNoti()
    {
        // The badge is raised only while the guild chat view is not active.
        if(m_GuildChatScroll.IsActive() == false)
        {
            m_ObjectGuildNotice.SetActive(true);
        }
    }

    private float GetKeyboardHeight()
    {
        // The editor has no soft keyboard to measure, so the lift there is just INPUTBOX_HEIGHT.
        if (Application.isEditor)
        {
            return 0f;
        }

        // Through Android JNI, takes the Unity player's view and asks for its visible display
        // frame. The part of the screen height not visible is treated as the keyboard.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            var view = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
            using (var r = new AndroidJavaObject("android.graphics.Rect"))
            {
                view.Call("getWindowVisibleDisplayFrame", r);

                // Screen.height = 키보드가 있을 때의 폰의 세로 길이
                // r.height() = 키보드를 제외한 부분의 화면 높이
                var heightDiff = Screen.height - r.Call<int>("height");


                // Converts pixels to canvas units by the screen ratio. With Screen.height 2000, a
                // visible frame of 1200 and a canvas height of 1920, the result is 800 / 2000 *
                // 1920 = 768.
                return (float)heightDiff / Screen.height * SceneRoot.inst.canvasRectTransformRef.sizeDelta.y;
            }
        }
    }

    public void OnClickBtn_Hide()
    {
        Hide();
    }

    public void OnResponseMsgAction(ChatData data)
    {
        // On the channel tab, NORMAL and ALL traffic rebuild the channel view. Otherwise only
        // GUILD traffic refreshes, and channel traffic waits for the next rebuild.
        if (m_TabButtonGroup.SelectedIndex == (int)CommunityTab.CHAT) // 일반
        {
            if (data.chatType == CHAT_TYPE.NORMAL)
            {
                switch (data.chatFunc)
                {
                    case CHAT_FUNC.REQ_JOIN:
                        break;
                    case CHAT_FUNC.JOIN:

                        // Only the local user's own JOIN rebuilds the view, matching the JOIN rule
                        // in CheckShowData.
                        if (data.GetReceiveData.uidUser == GiantHandler.Inst.GetUidUser().ToString())
                        {
                            UpdateUI(true);
                        }

                        break;
                    case CHAT_FUNC.SYSTEM_MSG:
                    case CHAT_FUNC.LEAVE:
                    case CHAT_FUNC.ERROR:

                        UpdateUI(true);
                        break;

                    case CHAT_FUNC.MESSAGE:

                        // Passing IsMyMessage clears the input field and scrolls for the sender's
                        // own message. Others' messages just rebuild and scroll.
                        UpdateUI(true, data.IsMyMessage());
                        break;
                }
            }
            else if (data.chatType == CHAT_TYPE.ALL)
            {
                UpdateUI(true);
            }
        }
        else if (data.chatType == CHAT_TYPE.GUILD) // 길드
        {
            switch(data.chatFunc)
            {
                case CHAT_FUNC.REQ_JOIN:
                case CHAT_FUNC.JOIN: 
                case CHAT_FUNC.ERROR:
                    break;

                case CHAT_FUNC.MESSAGE:
                    UpdateUI(true, data.IsMyMessage());
                    break;

                case CHAT_FUNC.SYSTEM_MSG:
                    // An accepted or denied signup removes the matching join-request card by
                    // request ID before the view is rebuilt.
                    if (data.chatSubType == CHAT_SUB_TYPE.ACCEPT_SIGNUP || data.chatSubType == CHAT_SUB_TYPE.DENY_SIGNUP)
                    {
                        RemoveReqJoinMessage(data.GetReceiveData.GetReqID());
                    }
                    UpdateUI(true);
                    break;

                case CHAT_FUNC.LEAVE:
                case CHAT_FUNC.HISTORY:
                    UpdateUI(true);
                    break;
            }
        }
    }

    private STScrollRectItem InsertChannelMessage(ChatData data)
    {
        // Returns null without creating an item while the channel scroll is inactive. Each Insert
        // method below has the same guard for its own scroll.
        if(m_ChatScroll.IsActive() == false)
        {
            return null;
        }

        STScrollRectItem contents = null;

        // Normal messages pick the own-comment or other-comment prefab by sender, and every other
        // message type uses the live message prefab. contents is always passed as null.
        if (data.GetReceiveData.GetMsgType() == ChatMsgType.Normal)
        {
            if (data.IsMyMessage())
            {
                return m_ChatScroll.GetReuseItem(m_ChatMyCommentPrefab)
                    .SetData(data, contents, false);
            }
            else
            {
                return m_ChatScroll.GetReuseItem(m_ChatCommentPrefab)
                    .SetData(data, contents);
            }
        }
        else
        {
            return m_ChatScroll.GetReuseItem(m_ChatLiveMessagePrefab)
                .SetData(data);
        }
    }

    private STScrollRectItem InsertNoticeMessage(ChatData data) // 시스템 (오류,입장)
    {
        if (m_ChatScroll.IsActive() == false)
        {
            return null;
        }

        return m_ChatScroll.GetReuseItem(m_ChatNoticeMsgPrefab)
            .SetData(data);
    }

    private STScrollRectItem InsertGuildMessage(ChatData data)
    {
        if (m_GuildChatScroll.IsActive() == false)
        {
            return null;
        }

        STScrollRectItem contents = null;

        if (data.IsMyMessage())
        {
            return m_GuildChatScroll.GetReuseItem(m_ChatMyCommentPrefab)
                .SetData(data, contents, false);
        }
        else
        {
            return m_GuildChatScroll.GetReuseItem(m_ChatCommentPrefab)
                .SetData(data, contents);
        }
    }

    private STScrollRectItem InsertGuildSystemMessage(ChatData data)
    {
        if (m_GuildChatScroll.IsActive() == false)
        {
            return null;
        }

        return m_GuildChatScroll.GetReuseItem(m_ChatSystemMsgPrefab)
            .SetData(data);
    }

    private void RemoveReqJoinMessage(string idReq)
    {
        if(m_GuildChatScroll.IsActive() == false)
        {
            return;
        }

        // Walks backwards, so removing an item does not shift the indices still to be visited.
        // Every system message with the given request ID is removed, not just the first.
        for (int index = m_GuildChatScroll.count - 1; index >= 0; --index)
        {
            var systemMsg = m_GuildChatScroll[index] as ChatSystemMessage;

            if (systemMsg != null && systemMsg.ChatData.GetReceiveData.GetReqID() == idReq)
            {
                m_GuildChatScroll.Remove(m_GuildChatScroll[index] as STScrollRectItem);
            }
        }
    }

    private void InitChatInputField()
    {
        // Reached through UpdateUI when the user's own message arrives. This is where sent text
        // leaves the field.
        m_ChatInputField.text = "";
        m_ChatScroll.ScrollToLast();
    }

    private void InitGuildInputField()
    {
        m_GuildChatInputField.text = "";
        m_GuildChatScroll.ScrollToLast();
    }

    private void SubmitChatCallBack()
    {
        OnClickBtn_SendChat();
    }

    private void SubmitGuildChatCallBack()
    {
        OnClickBtn_SendGuildChat();
    }

    private void TestButton()
    {
        if (string.IsNullOrEmpty(m_GuildChatInputField.text) == true)
        {
            return;
        }

        // 서버 응답 테스트용

        ChatSendHeader sendHeader = new ChatSendHeader();
        sendHeader.msg = m_GuildChatInputField.text;

        ChatData chatData = new ChatData();
        ChatRecvData receiveData = new ChatRecvData();
        chatData.SetReceiveData(receiveData);
        chatData.GetReceiveData.timestamp = GiantHandler.Inst.serverTime;

        ChatManager.Inst.chatDataList.Add(chatData);
        OnResponseMsgAction(chatData);
    }

    private void InputProhibitedChat(CHAT_TYPE type)
    {
        // Shows the prohibited-word alert as if it were the user's own message, without sending
        // anything. The alert carries the local uid, nickname and server time, is added to
        // ChatManager's list for the given type, and is routed through OnResponseMsgAction.
        ChatRecvDataMessage chatMsg = new ChatRecvDataMessage();
        chatMsg.timestamp = GiantHandler.Inst.serverTime;
        chatMsg.uidUser = GiantHandler.Inst.GetUidUser().ToString();
        chatMsg.nick = AccountDataStore.instance.user.GetNickname();
        chatMsg.msg = Datatable.Inst.GetUIText(UITextEnum.COMMON_PROHIBITED_WORD_ALERT);

        ChatData chatData = new ChatData();
        chatData.chatType = type;
        chatData.chatFunc = CHAT_FUNC.MESSAGE;
        chatData.SetReceiveData(chatMsg);

        if(type == CHAT_TYPE.GUILD)
        {
            ChatManager.Inst.guildChatDataList.Add(chatData);
        }
        else
        {
            ChatManager.Inst.chatDataList.Add(chatData);
        }

        OnResponseMsgAction(chatData);
    }

    public void OnClickBtn_SendChat()
    {
        // When disconnected, the click only starts a reconnect. The typed text stays in the field
        // and must be sent again.
        if(ChatManager.Inst.IsConnected() == false)
        {
            ChatManager.Inst.ConnectWS();
            return;
        }

        if (string.IsNullOrEmpty(m_ChatInputField.text) == true)
        {
            return;
        }

        // Blocked text is replaced locally by the alert, and either way the channel view scrolls
        // to the end.
        if (Datatable.Inst.CheckProhibitedChat(m_ChatInputField.text) == true)
        {
            InputProhibitedChat(CHAT_TYPE.NORMAL);
        }
        else
        {
            ChatManager.Inst.SendMessageChat(CHAT_TYPE.NORMAL, m_ChatInputField.text, ChatMsgType.Normal);
        }

        m_ChatScroll.ScrollToLast();
    }

    public void OnClickBtn_SendGuildChat()
    {
        if(ChatManager.Inst.IsConnected() == false)
        {
            ChatManager.Inst.ConnectWS();
            return;
        }

        if (string.IsNullOrEmpty(m_GuildChatInputField.text) == true)
        {
            return;
        }

        // Unlike channel chat, the guild path returns right after the alert and does no explicit
        // scroll here.
        if (Datatable.Inst.CheckProhibitedChat(m_GuildChatInputField.text) == true)
        {
            InputProhibitedChat(CHAT_TYPE.GUILD);
            return;
        }

        ChatManager.Inst.SendMessageChat(CHAT_TYPE.GUILD, m_GuildChatInputField.text, ChatMsgType.Normal);
    }

    public void OnClickBtn_SendChangeChannel()
    {
        ChannelSettingPopup popup = GlobalPopupManager.Inst.ShowPopup(m_ChannelSelectPopupPrefab);

        popup.SetInitAction((int channel) =>
        {
            // The chosen channel number is joined as a string on the NORMAL chat type.
            ChatManager.Inst.JoinChat(CHAT_TYPE.NORMAL, channel.ToString());
        });
    }

    public void OnClickBtnMoveGuildBase()
    {
        // Loads the guild base scene only when it is not already the current one.
        if (BaseOperatorUnit.instance.sceneType != PlaySceneType.GuildBase)
        {
            BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.GuildBase, false, null, false);
        }
    }

    private void OnTabButtonCallBack(int tabIndex)
    {
        // Every tab change rebuilds the UI. Opening the guild tab also hides the local badge and
        // tells the owner to hide its own.
        UpdateUI(true);

        if (tabIndex == (int)CommunityTab.GUILD)
        {
            m_ObjectGuildNotice.SetActive(false);

            if(m_HideGuildNotiAction != null)
            {
                m_HideGuildNotiAction();
            }
        }
    }

    public void OnOpenGuildCreatorPopup()
    {
        GlobalPopupManager.Inst.ShowPopup(m_GuildCreatorPrefab)
            .SetInitOnceAction(InitGuildCreatorPopup);
    }

    public void OnOpenGuildFinderPopup()
    {
        GlobalPopupManager.Inst.ShowPopup(m_GuildFinderPrefab)
            .SetInitOnceAction(InitGuildFindPopup);
    }

    public void OnClickBtnGuildName()
    {
        GlobalPopupManager.Inst.ShowPopup(m_GuildInfoPopupPrefab, AccountDataStore.instance.guildData)
            .SetUpdateCallBack((bool hideCommunity) =>
            {
                if (hideCommunity == true)
                {
                    Hide();
                }
                else
                {
                    UpdateUI(true);
                }
            });
    }

    /// <summary>
    /// Shared by the finder and creator popups through InitGuildFindPopup and
    /// InitGuildCreatorPopup. It makes the same close-or-refresh choice as the guild info callback.
    /// </summary>
    private void OnUpdateCallBack(bool hideCommunity)
    {
        if (hideCommunity == true)
        {
            Hide();
        }
        else
        {
            UpdateUI(true);
        }
    }

    private void OnJoinChatCallBack(long idChat, bool acception)
    {
    }

    private void InitGuildFindPopup(PopupUI popup)
    {
        (popup as GuildFinderPopup).m_UpdateAction = OnUpdateCallBack;
    }

    private void InitGuildCreatorPopup(PopupUI popup)
    {
        (popup as GuildCreatorPopup).m_GuildCreateAction = OnUpdateCallBack;
    }

    private STScrollRectItem MakeChatItem(ChatData chatData)
    {
        // Pairs that are not listed return null, so CheckShowData has to keep them out of the
        // filtered lists. ALL uses the channel builder for any function.
        switch(chatData.chatType)
        {
            case CHAT_TYPE.ALL:
                return InsertChannelMessage(chatData);

            case CHAT_TYPE.NORMAL:
                switch(chatData.chatFunc)
                {
                    case CHAT_FUNC.MESSAGE:     return InsertChannelMessage(chatData);
                    case CHAT_FUNC.SYSTEM_MSG:
                    case CHAT_FUNC.JOIN:
                    case CHAT_FUNC.ERROR:       return InsertNoticeMessage(chatData);
                }
                break;

            case CHAT_TYPE.GUILD:
                switch(chatData.chatFunc)
                {
                    case CHAT_FUNC.MESSAGE:     return InsertGuildMessage(chatData);
                    case CHAT_FUNC.SYSTEM_MSG:
                    case CHAT_FUNC.REQ_JOIN:    return InsertGuildSystemMessage(chatData);
                }
                break;
        }

        return null;
    }

    private bool CheckShowData(ChatData data)
    {
        // Decides which entries enter the filtered lists. ALL passes only MESSAGE, and NORMAL
        // passes MESSAGE, SYSTEM_MSG, ERROR and the local user's own JOIN. GUILD passes MESSAGE,
        // SYSTEM_MSG and REQ_JOIN, so LEAVE and HISTORY entries are never shown.
        switch(data.chatType)
        {
            case CHAT_TYPE.ALL:
                if(data.chatFunc == CHAT_FUNC.MESSAGE)
                {
                    return true;
                }
                break;
            case CHAT_TYPE.NORMAL:
                switch(data.chatFunc)
                {
                    case CHAT_FUNC.MESSAGE:
                    case CHAT_FUNC.SYSTEM_MSG:
                    case CHAT_FUNC.ERROR:
                        return true;
                    case CHAT_FUNC.JOIN:
                        return data.GetReceiveData.uidUser == GiantHandler.Inst.GetUidUser().ToString();
                }
                break;
            case CHAT_TYPE.GUILD:
                switch(data.chatFunc)
                {
                    case CHAT_FUNC.MESSAGE:
                    case CHAT_FUNC.SYSTEM_MSG:
                    case CHAT_FUNC.REQ_JOIN:
                        return true;
                }
                break;
            default:
                break;
        }

        return false;
    }

    private void UpdateUI(bool refreshScroll, bool isInitInputField = false)
    {
        // refreshScroll rebuilds the selected tab's list from ChatManager. isInitInputField clears
        // that tab's input before scrolling to the end; otherwise the view only scrolls.
        if (m_TabButtonGroup.SelectedIndex == (int)CommunityTab.CHAT)
        {
            m_ObjectGuild.SetActive(false);
            m_ObjectChat.SetActive(true);

            m_TextChannel.text = Datatable.Inst.GetUIText(UITextEnum.GUILD_CHANNEL_NAME, ChatManager.Inst.CurrentChannel);

            if (refreshScroll == true)
            {
                m_NormalChatList.Clear();
                foreach(var data in ChatManager.Inst.chatDataList)
                {
                    if(CheckShowData(data) == true)
                    {
                        m_NormalChatList.Add(data);
                    }
                }

                int dataCount = m_NormalChatList.Count;
                // With 150 shown entries and a maximum of 100, deltaIndex is 100 - 150 = -50 and
                // the count becomes 100. Row 0 therefore reads entry 50, and only the last 100
                // entries are built. At or below the maximum, deltaIndex is 0.
                int deltaIndex = (dataCount > ChatManager.Inst.MaxChatCount) ? ChatManager.Inst.MaxChatCount - dataCount : 0;
                dataCount = (dataCount > ChatManager.Inst.MaxChatCount) ? ChatManager.Inst.MaxChatCount : dataCount;

                m_ChatScroll.InitChatList(dataCount, (int index) => 
                { 
                    index -= deltaIndex;
                    return MakeChatItem(m_NormalChatList[index]);
                });
            }

            if (isInitInputField)
            {
                InitChatInputField();
            }
            else
            {
                m_ChatScroll.ScrollToLast();
            }
        }
        else if (m_TabButtonGroup.SelectedIndex == (int)CommunityTab.GUILD)
        {
            m_ObjectChat.SetActive(false);
            m_ObjectGuild.SetActive(true);

            // A guild with no members counts as no guild. The empty state shows, and the guild
            // chat view and input are hidden.
            if (AccountDataStore.instance.guildData.memberCount > 0)
            {
                m_GuildEmpty.SetActive(false);
                m_GuildName.SetActive(true);
                m_TextGuildName.text = AccountDataStore.instance.guildData.name;

                m_GuildChatScroll.gameObject.SetActive(true);
                m_GuildChatInputGroup.SetActive(true);

                if (refreshScroll == true)
                {
                    // A fresh list replaces the old one. The factory lambda reads the field, so it
                    // sees this new list.
                    m_GuildChatList = new List<ChatData>();
                    foreach (var data in ChatManager.Inst.guildChatDataList)
                    {
                        if (CheckShowData(data) == true)
                        {
                            m_GuildChatList.Add(data);
                        }
                    }

                    int dataCount = m_GuildChatList.Count;
                    // Same trimming as the channel list, capped by MaxGuildChatCount.
                    int deltaIndex = (dataCount > ChatManager.Inst.MaxGuildChatCount) ? ChatManager.Inst.MaxGuildChatCount - dataCount : 0;
                    dataCount = (dataCount > ChatManager.Inst.MaxGuildChatCount) ? ChatManager.Inst.MaxGuildChatCount : dataCount;

                    m_GuildChatScroll.InitChatList(dataCount, (int index) =>
                    {
                        index -= deltaIndex;
                        return MakeChatItem(m_GuildChatList[index]);
                    });
                }

                // The guild chat time stamp is saved on every guild-tab update while in a guild.
                DeviceSaveManager.Inst.SaveLastGuildChatTimeStamp();

                if (isInitInputField)
                {
                    InitGuildInputField();
                }
                else
                {
                    m_GuildChatScroll.ScrollToLast();
                }
            }
            else
            {
                // Items are cleared only while the scroll object is still active, before it is
                // deactivated below.
                if (m_GuildChatScroll.gameObject.activeSelf == true)
                {
                    m_GuildChatScroll.Clear();
                }

                m_GuildEmpty.SetActive(true);
                m_GuildName.SetActive(false);
                m_GuildChatScroll.gameObject.SetActive(false);
                m_GuildChatInputGroup.SetActive(false);
            }
        }
    }
}
