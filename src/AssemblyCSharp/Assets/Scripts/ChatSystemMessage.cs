/*
 * Renders one guild system notice as a row in a scroll list. SetData stores the ChatData and calls
 * UpdateUI. UpdateUI first sets a default layout, then picks text, colors and visible sections by
 * the notice's sub type, and finally sets the row height from whichever sections remain active.
 * Both button handlers send the request id from the stored data to GiantHandler, so they need
 * SetData to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatSystemMessage : STScrollRectItem
{
    [SerializeField]
    private RectTransform	m_UserMessage01;

    [SerializeField]
    private RectTransform	m_UserMessage02;

    [SerializeField]
    private RectTransform	m_MessageBox;

    [SerializeField]
    private RectTransform	m_Buttons;

    [SerializeField]
    private Image			m_ImageBG;

    [SerializeField]
    private GameObject		m_ObjAcceptionBtn;

    [SerializeField]
    private GameObject		m_ObjRejectionBtn;

    [SerializeField]
    private Text			m_TextFirstLevel;

    [SerializeField]
    private Text			m_TextFirstMessage;

    [SerializeField]
    private Text			m_TextSecondLevel;

    [SerializeField]
    private Text			m_TextSecondMessage;

    [SerializeField]
    private Text			m_TextMessage;

    /// <summary>
    /// Set only by SetData. UpdateUI and both button handlers read it.
    /// </summary>
    public ChatData		ChatData { get { return m_ChatData; } }
    private ChatData	m_ChatData;

    /// <summary>
    /// Fixed vertical padding. UpdateUI adds the heights of the visible sections to it to get the
    /// row height.
    /// </summary>
    const float	DEFAULT_MARGIN_H = 40.0f;

    /// <summary>
    /// data set
    /// </summary>
    /// <param name="data">Data.</param>
    public STScrollRectItem	SetData(ChatData data)
    {
        // This must be stored before UpdateUI runs, because UpdateUI reads everything from
        // m_ChatData. The item is returned as its base type so the caller can hand it straight to
        // the list.
        m_ChatData = data;

        UpdateUI();

        return this;
    }

    /// <summary>
    /// update ui
    /// </summary>
    private void UpdateUI()
    {
        // Every call starts from this layout: both user rows and the message box shown, buttons
        // hidden. Each case below then only hides what it doesn't use. Without this reset,
        // visibility left by an earlier call would carry into this one.
        m_UserMessage01.gameObject.SetActive(true);
        m_UserMessage02.gameObject.SetActive(true);
        m_MessageBox.gameObject.SetActive(true);
        m_Buttons.gameObject.SetActive(false);

		var data = m_ChatData.GetReceiveData;

		// Empty or null doer and target names are shown as "--" rather than blank.
		var doerName = data.GetDoer();
		if ( string.IsNullOrEmpty( doerName ) )
			doerName = "--";

		var doerLevel = data.GetDoerLv().ToString();

		var targetName = data.GetTarget();
		if ( string.IsNullOrEmpty( targetName ) )
			targetName = "--";

		var targetLevel = data.GetTargetLv().ToString();

		// This is the default background. The deny, demotion, exile and leave cases replace it
		// with the Attack color.
		m_ImageBG.color = GlobalDataStore.Inst.GetGameColor( ColorType.Rank1 );

		// Computed once from the notice's authority value. The share, donation, building upgrade
		// and rank change messages use it.
		var authorityNameString = GuildInfoPopup.GetGuildAuthorityString( data.GetAutority() );

		switch( m_ChatData.chatSubType )
		{
		//길드 공유 대상자
		case CHAT_SUB_TYPE.TARGET_GUILD_SHARE:
			m_MessageBox.gameObject.SetActive(false);
			m_UserMessage02.gameObject.SetActive(false);
			m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_SHARE_TARGET_MESSAGE, authorityNameString, doerName, targetName );
			break;
		// 업적 코인 보상
		case CHAT_SUB_TYPE.JOIN_GUILD_BATTLE_REWARD:
			{
				m_MessageBox.gameObject.SetActive(false);
				m_UserMessage02.gameObject.SetActive(false);
				// The amount is turned into a string and passed through ConvertToPriceMark before
				// it goes into the localized message. The three coin cases below do the same.
				var achaveAmount = Giant.Util.ConvertToPriceMark( data.GetAmount().ToString() );
				m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_GET_COIN_MESSAGE, achaveAmount );
			}
			break;
		// 업적 코인 보상 2차
		case CHAT_SUB_TYPE.REJOIN_GUILD_BATTLE:
			{
				m_MessageBox.gameObject.SetActive(false);
				m_UserMessage02.gameObject.SetActive(false);
				var achaveAmount = Giant.Util.ConvertToPriceMark( data.GetAmount().ToString() );
				m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_GET_COIN_MESSAGE_REORGANIZE, achaveAmount );
			}
			break;
		// 업적 방어 보너스
		case CHAT_SUB_TYPE.GET_COIN_DEFENSE_BONUS:
			{
				m_MessageBox.gameObject.SetActive(false);
				m_UserMessage02.gameObject.SetActive(false);
				var achaveAmount = Giant.Util.ConvertToPriceMark( data.GetAmount().ToString() );
				m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_GET_COIN_MESSAGE_DEFENSE, achaveAmount );
			}
			break;
		// 길드 파괴시 보상
		case CHAT_SUB_TYPE.GET_COIN_BROKEN_GUILD:
			{
				m_MessageBox.gameObject.SetActive(false);
				m_UserMessage02.gameObject.SetActive(false);
				var achaveAmount = Giant.Util.ConvertToPriceMark( data.GetAmount().ToString() );
				m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_GET_COIN_MESSAGE_DEFEAT, achaveAmount );
			}
			break;
		// 상점 기부
		case CHAT_SUB_TYPE.DONATE_STOCK:
			{
				var itemID = data.GetIdItem();
				// If the item id is not in dtItemBase, nothing in this case runs. The second row
				// and the message box then stay visible, and the row texts keep whatever they held
				// before.
				if ( Datatable.Inst.dtItemBase.ContainsKey( itemID ) )
				{
					var itemAmount = Giant.Util.ConvertToPriceMark( data.GetAmount().ToString() );
					m_MessageBox.gameObject.SetActive(false);
					m_UserMessage02.gameObject.SetActive(false);
					m_TextFirstLevel.text = doerLevel;
					m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_10, authorityNameString, doerName, Datatable.Inst.dtItemBase[itemID].Name, "" + itemAmount );
				}
			}
			break;
		// 상점 기부 알림
		case CHAT_SUB_TYPE.FULL_STOCK_NOTI:
			{
				var itemID = data.GetIdItem();
				if ( Datatable.Inst.dtItemBase.ContainsKey( itemID ) )
				{
					m_MessageBox.gameObject.SetActive(false);
					m_UserMessage02.gameObject.SetActive(false);
					m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_11, Datatable.Inst.dtItemBase[itemID].Name );
				}
			}
			break;
		// 길드 빌딩 강화
		case CHAT_SUB_TYPE.UPGRADE_BUILDING:
			{
				var buildingID 		= data.GetIdBuilding();
				// The building level is only used when the building id exists in dtGuildBuilding.
				// An unknown id leaves the layout at its default, as in the donation case.
				var buildingLevel 	= data.GetBuildingLv();

				if ( Datatable.Inst.dtGuildBuilding.ContainsKey( buildingID ) )
				{
					m_MessageBox.gameObject.SetActive(false);
					m_UserMessage02.gameObject.SetActive(false);
					m_TextFirstLevel.text = doerLevel;
					m_TextFirstMessage.text =  Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_12, authorityNameString, doerName, Datatable.Inst.dtGuildBuilding[buildingID].Name, "" + buildingLevel );
				}
			}
			break;
		// 길드 가입 승인
		case CHAT_SUB_TYPE.ACCEPT_SIGNUP:
			// The doer goes on the first row and the target on the second, both in Highlight
			// color. The message box stays visible for the notice's message.
			m_TextFirstLevel.text = doerLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_FIRST, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );

			m_TextSecondLevel.text = targetLevel;
			m_TextSecondMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_3, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			break;
		// 길드 가입 거절
		case CHAT_SUB_TYPE.DENY_SIGNUP:
			// Unlike acceptance, a denial uses the Attack background and Warning text color on
			// both rows.
			m_ImageBG.color = GlobalDataStore.Inst.GetGameColor( ColorType.Attack );

			m_TextFirstLevel.text = doerLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_FIRST, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );

			m_TextSecondLevel.text = targetLevel;
			m_TextSecondMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_4, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );
			break;
		// 길드 가입신청
		case CHAT_SUB_TYPE.REQUEST_SIGNUP:
			// Only when the local member's authority is 1 or lower are the accept and reject
			// buttons shown. Both branches set the same text and differ only in button visibility.
			if (  AccountDataStore.instance.guildData.GetGuildMyMemberData().authority <=1 )
			{
				m_Buttons.gameObject.SetActive(true);
				m_UserMessage02.gameObject.SetActive(false);

				m_TextFirstLevel.text = targetLevel;
				m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_1, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );

			}
			else
			{
				m_UserMessage02.gameObject.SetActive(false);

				m_TextFirstLevel.text = targetLevel;
				m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_1, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			}
			break;
		// 길드 정보 수정
		case CHAT_SUB_TYPE.CHANGE_SETTING:
			m_MessageBox.gameObject.SetActive(false);
			m_UserMessage02.gameObject.SetActive(false);

			m_TextFirstLevel.text = doerLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_9, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			break;
		// 길드 계급 변경
		case CHAT_SUB_TYPE.CHANGE_AUTH:
			// A rank change hides the message box but keeps both rows: the doer on row one and the
			// target with the authority label on row two.
			m_MessageBox.gameObject.SetActive(false);

			// The rating is matched exactly against "up". Any other value, including a different
			// letter case, takes the demotion branch with the Attack background and Warning color.
			if ( data.GetRating().Equals( "up" ) == true )
			{
				m_TextFirstLevel.text = doerLevel;
				m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_FIRST, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );

				m_TextSecondLevel.text = targetLevel;
				m_TextSecondMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_5, targetName, authorityNameString, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			}
			else
			{
				m_ImageBG.color = GlobalDataStore.Inst.GetGameColor( ColorType.Attack );

				m_TextFirstLevel.text = doerLevel;
				m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_FIRST, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );

				m_TextSecondLevel.text = targetLevel;
				m_TextSecondMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_6, targetName, authorityNameString, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );
			}
			break;
		// 길드 추방
		case CHAT_SUB_TYPE.EXILE_SIGNUP:
			// Exile keeps the second row for the exiled member but hides the message box.
			m_MessageBox.gameObject.SetActive(false);
			m_ImageBG.color = GlobalDataStore.Inst.GetGameColor( ColorType.Attack );

			m_TextFirstLevel.text = doerLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_FIRST, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );

			m_TextSecondLevel.text = targetLevel;
			m_TextSecondMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_8, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );
			break;
		// 길드 탈퇴
		case CHAT_SUB_TYPE.SECEDE_SIGNUP:
			m_MessageBox.gameObject.SetActive(false);
			m_UserMessage02.gameObject.SetActive(false);
			m_ImageBG.color = GlobalDataStore.Inst.GetGameColor( ColorType.Attack );

			m_TextFirstLevel.text = doerLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_7, doerName, GlobalDataStore.Inst.GetGameColorString( ColorType.Warning ) );
			break;
		// 길드 가입
		case CHAT_SUB_TYPE.SIGNUP:
			m_MessageBox.gameObject.SetActive(false);
			m_UserMessage02.gameObject.SetActive(false);

			m_TextFirstLevel.text = targetLevel;
			m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_SYSTEM_MESSAGE_2, targetName, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			break;
		// Any other sub type shows a single line. A JOIN notice uses the channel-enter text built
		// from desId; anything else shows the raw message.
		default:
			m_MessageBox.gameObject.SetActive(false);
			m_UserMessage02.gameObject.SetActive(false);

			if ( m_ChatData.chatFunc == CHAT_FUNC.JOIN )
				m_TextFirstMessage.text = Datatable.Inst.GetUIText( UITextEnum.GUILD_CHANNEL_ENTER_MESSAGE, data.desId, GlobalDataStore.Inst.GetGameColorString( ColorType.Highlight ) );
			else
				m_TextFirstMessage.text = data.GetMessage();
			break;
		}

		// The message box text is set in every case, but it only shows where the box is still
		// active. For a join request the applicant's message is wrapped in double quotes.
		if ( m_ChatData.chatSubType ==  CHAT_SUB_TYPE.REQUEST_SIGNUP )
		{
			m_TextMessage.text = "\"" + data.GetMessage() + "\"";
		}
		else
		{
			m_TextMessage.text = data.GetMessage();
		}

		// Height is the padding plus row one, plus each other section that is still active. For
		// example, with a 60-high row one, a 50-high row two, an 80-high message box and no
		// buttons, the height is 40 + 60 + 50 + 80 = 230.
		var itemHeight = DEFAULT_MARGIN_H;
		itemHeight 	+= m_UserMessage01.sizeDelta.y;
		if ( m_UserMessage02.gameObject.activeSelf == true )
		{
			itemHeight 	+= m_UserMessage02.sizeDelta.y;
		}

		if ( m_MessageBox.gameObject.activeSelf == true )
		{
			itemHeight 	+= m_MessageBox.sizeDelta.y;
		}

		if ( m_Buttons.gameObject.activeSelf == true )
		{
			itemHeight 	+= m_Buttons.sizeDelta.y;
		}

		// This field is inherited from STScrollRectItem. The list reads it, so it must be set
		// after all the visibility changes above.
		height = itemHeight;
    }

	/// <summary>
	/// 길드 가입 등록 버튼
	/// </summary>
	public void OnClickBtn_JoinAcception()
	{
		// Accepts the request whose id is carried by the stored notice. Only join-request rows for
		// authority 1 or lower show this button.
		GiantHandler.Inst.doAcceptMember( m_ChatData.GetReceiveData.GetReqID() );
	}

	/// <summary>
	/// 길드 가입 거절 버튼
	/// </summary>
	public void OnClickBtn_JoinRejection()
	{
		// Rejects the same request id that the accept button would accept.
		GiantHandler.Inst.doDenyMemberReq( m_ChatData.GetReceiveData.GetReqID() );
    }
}
