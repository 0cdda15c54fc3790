/*
 * Drives the game settings popup: account, options and alarm tabs, sound, sleep and frame-rate
 * toggles, push-alarm flags kept on the server, a help browser and outside links. Show snapshots
 * the saved settings JSON, rebuilds the lists in InitUI and then selects the account tab. Hide
 * writes the settings back only if that JSON changed. Handlers change DeviceSaveManager data or
 * the two local alarm flags and then call UpdateOptionTab, which redraws only the active tab.
 * UpdatePopupData-style refreshes reload the alarm flags from the account data, and
 * UpdateRemotePush contacts the server only when the flags differ from it.
 */
using AL;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameSettingPopup : PopupUI
{
    [SerializeField] private LanguageSettingPopup m_LanguagePopupPrefab = null;
    [SerializeField] private ToastAlarmPopup m_ToastAlarmPopupPrefab = null;

    [SerializeField] private TabButtonGroup m_TabButtonGroup = null;
    [SerializeField] private GameObject[] m_TabItems = null;

    [SerializeField] ResetAccountPopup m_ResetAccountPopupPrefab = null;

    [Header("Sound")]
    [SerializeField] STImage m_ImageEffectSound = null;
    [SerializeField] STImage m_ImageBGM = null;
    [SerializeField] UICheckBox m_CheckBoxAlertAll = null;
    [SerializeField] UICheckBox m_CheckBoxAlertNotice = null;

    [SerializeField] UICheckBox m_CheckBoxAlertNight = null;
    [SerializeField] private UICheckBox m_CheckBoxPreventSleepOn = null;
    [SerializeField] private UICheckBox m_CheckBoxPreventSleepOff = null;

    [SerializeField] UICheckBox m_CheckBoxFPSLow;
    [SerializeField] UICheckBox m_CheckBoxFPSMid;
    [SerializeField] UICheckBox m_CheckBoxFPSHigh;

    [SerializeField] RawImage m_RawImageProfile = null;
    [SerializeField] STSlider m_SliderSoundEffect = null;
    [SerializeField] STSlider m_SliderSoundBGM = null;

    [SerializeField] SpriteSet m_GameSettingSpriteSet = null;

    [Header("Help View")]
    [SerializeField] GameObject m_HelpItemDetailView;
    [SerializeField] GameHelpListItem m_HelpListItemPrefab;
    [SerializeField] GameHelpDetailListItem m_HelpDetailListItemPrefab;
    [SerializeField] GameAlarmListItem m_GameAlarmListItemPrefab;
    [SerializeField] STScrollRect m_HelpItemScroll;
    [SerializeField] STScrollRect m_HelpDetailScroll;
    [SerializeField] STScrollRect m_GameAlarmScroll;
    [SerializeField] Text m_TextDetailViewTitle;

    [SerializeField] Text m_TextCSCode;
    [SerializeField] Text m_TextNickname;
    [SerializeField] Text m_TextLevel;
    [SerializeField] Text m_TextVersion;
    [SerializeField] GameObject m_NightAlertObj;
    [SerializeField] GameObject m_AllAlertObj;

    [SerializeField] STButton m_BtnLogout;

    /// <summary>
    /// Holds the alarm rows built in InitUI, so that UpdateOptionTab can refresh each one; Clear
    /// empties the list.
    /// </summary>
    private List<GameAlarmListItem> m_ListGameAlarmItem = new List<GameAlarmListItem>();

    /// <summary>
    /// Holds the settings JSON captured in Show; SaveGameSetting compares against it, so a session
    /// with no changes writes nothing.
    /// </summary>
    private string m_OldSettingDataJson = null;
    /// <summary>
    /// Means the current BGM has already been started. When the popup opens while muted this is
    /// false, so the first unmute calls PlayCurrentBGM before restoring the volume.
    /// </summary>
    private bool m_IsBGMLoaded = false;
    /// <summary>
    /// Local copies of the push flags. Every handler that turns m_isAlarm off also clears
    /// m_isAlarmNight, and both are overwritten from AccountDataStore whenever the alarm tab
    /// refreshes.
    /// </summary>
    private bool m_isAlarm, m_isAlarmNight;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // The snapshot is taken before any handler can run, which gives SaveGameSetting its
        // baseline.
        m_OldSettingDataJson = DeviceSaveManager.Inst.GetGameSettingDataJson();

        m_TabButtonGroup.Init(OnClickTab);
        m_TabButtonGroup.UpdateSelectTabButtonUI(0);
        // InitUI must run before SelectTab, because it rebuilds the alarm rows that the tab
        // refresh updates.
        InitUI();

        SelectTab(GameSettingTabType.Account);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        gameObject.SetActive(false);
        SaveGameSetting();

        // Drops any back-button callback left behind by an open help detail view.
        BackButtonManager.Inst.SetBackButtonCB(null);
        // Empties the scroll lists; InitUI fills them again on the next Show.
        Clear();
        CompleteHideAnimation();
    }

    private void SaveGameSetting()
    {
        string currentSettingDataJson = DeviceSaveManager.Inst.GetGameSettingDataJson();
        // This is a plain string comparison, so a change to any field of the settings triggers one
        // save.
        if (m_OldSettingDataJson != currentSettingDataJson)
        {
            DeviceSaveManager.Inst.SaveGameSetting(currentSettingDataJson);
        }
    }

    private void Clear()
    {
        m_HelpItemScroll.Clear();
        m_ListGameAlarmItem.Clear();
        m_GameAlarmScroll.Clear();
    }

    private void PlayVibrate()
    {
        Giant.Util.Vibrate();
    }

    private void ShowToastAlarm(UITextEnum textEnum)
    {
        // Converts Unix server time and shifts it by the local offset, so the toast shows the
        // local calendar date as its year, month and day format arguments.
        DateTime time = Giant.Util.GetDateTimeFromUnixTime(GiantHandler.Inst.serverTime);
        time += Giant.Util.GetLocalTimeOffset();
        string str = Datatable.Inst.GetUIText(textEnum, time.Year, time.Month, time.Day);
        GlobalPopupManager.Inst.ShowPopup<ToastAlarmPopup>(m_ToastAlarmPopupPrefab, str);
    }

    #region UI Events
    public void OnClickTab(int tabIndex)
    {
        // Casts the button index straight to GameSettingTabType, which SelectTab then uses as the
        // index into m_TabItems. Button order, enum values and array order must therefore agree.
        SelectTab((GameSettingTabType)tabIndex);
    }

    private void SelectTab(GameSettingTabType tabIndex)
    {
        // Hides every tab and then shows only the selected one. UpdateOptionTab depends on this,
        // because it picks its branch from whichever tab is active.
        for (int i = 0; i < m_TabItems.Length; ++i)
        {
            m_TabItems[i].SetActive(false);
        }
        m_TabItems[(int)tabIndex].SetActive(true);

        // Each of the three listed tabs gets the same refresh and also closes the help detail
        // view; any other value does nothing more.
        switch (tabIndex)
        {
            case GameSettingTabType.Account:
            case GameSettingTabType.Options:
            case GameSettingTabType.Alarm:
                UpdateOptionTab();
                OnHelpDetailViewClicked();
                break;
        }
    }
    #endregion UI Events

    void InitUI()
    {
        // Reuses a cached profile texture. Otherwise it restarts the download coroutine by name,
        // so at most one download runs.
        if (PlatformManager.Inst.ProfileTexture != null)
            m_RawImageProfile.texture = PlatformManager.Inst.ProfileTexture;
        else
        {
            StopCoroutine("LoadProfileImage");
            StartCoroutine("LoadProfileImage");
        }

        // Turns on every tab while the lists are filled; further down they are all hidden again
        // and only the first is left on.
        for (int i = 0; i < m_TabItems.Length; i++)
        {
            m_TabItems[i].SetActive(true);
        }

        Clear();


        m_HelpItemScroll.gameObject.SetActive(true);
        m_HelpItemDetailView.SetActive(false);

        // Creates one row per help group key; a click passes that key to OnHelpItemClicked.
        foreach (var item in Datatable.Inst.dtHelpGroup)
        {
            var helpItem = m_HelpItemScroll.GetReuseItem<GameHelpListItem>(m_HelpListItemPrefab);
            helpItem.SetData(item.Key, OnHelpItemClicked);
        }

        // Creates exactly three alarm rows with ids 1, 2 and 3.
        for (int i = 1; i <= 3; i++)
        {
            var alarmItem = m_GameAlarmScroll.GetReuseItem<GameAlarmListItem>(m_GameAlarmListItemPrefab);
            alarmItem.SetData(i);
            m_ListGameAlarmItem.Add(alarmItem);
        }

        m_TextCSCode.text = Util.StringFormat("{0} : <color=cyan>{1}</color>", Datatable.Inst.GetUIText(UITextEnum.COMMON_CS_CODE), GiantHandler.Inst.GetCSCode());
        m_TextNickname.text = Util.StringFormat("{0} : <color=cyan>{1}</color>", Datatable.Inst.GetUIText(UITextEnum.COMMON_NICKNAME), AccountDataStore.instance.user.GetNickname());
        m_TextLevel.text = Util.StringFormat("{0} : <color=cyan>{1}</color>", Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_ML), AccountDataStore.instance.user.level);
        m_TextVersion.text = Datatable.Inst.GetUIText(UITextEnum.SETTING_VERSION, Application.version);

        // If BGM is not muted when the popup opens, the track counts as already started, so a
        // later unmute only restores the volume.
        m_IsBGMLoaded = !DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM;

        for (int i = 0; i < m_TabItems.Length; i++)
        {
            m_TabItems[i].SetActive(false);
        }

        // Hides the night alarm option unless the country code is KR; nothing in this class turns
        // it back on.
        if (PlatformManager.Inst.GetCountryCode().Equals("KR") == false)
        {
            m_NightAlertObj.SetActive(false);
        }
        // Leaves only the first tab visible; Show then calls SelectTab, which sets the active tab
        // again.
        m_TabItems[0].SetActive(true);
    }

    public void OnClickBtnEffectSoundOnOff()
    {
        DeviceSaveManager.Inst.soundSettingData.isMuteSoundEft = !DeviceSaveManager.Inst.soundSettingData.isMuteSoundEft;

        // Muting stops any effects that are playing. Unmuting gives vibration and a click sound as
        // feedback, and UpdateOptionTab then redraws the icon and slider.
        if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundEft == true)
        {
            SoundManager.instance.StopAllEffect();
        }
        else
        {
            PlayVibrate();
            SoundManager.instance.PlayEffect(SoundEffect.ExploreButton);
        }

        UpdateOptionTab();
    }

    public void OnClickBtnBGMOnOff()
    {
        DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM = !DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM;

        if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM == true)
        {
            // Muting sets the volume to 0 instead of stopping the track, so unmuting only has to
            // restore the saved volume.
            SoundManager.instance.AdjustBGMVolume(0f);
        }
        else
        {
            // On the first unmute in a popup that opened muted, this starts the current track and
            // marks it as loaded, so later toggles only change the volume.
            if (m_IsBGMLoaded == false)
            {
                SoundManager.instance.PlayCurrentBGM(false);
                m_IsBGMLoaded = true;
            }

            SoundManager.instance.AdjustBGMVolume(DeviceSaveManager.Inst.soundSettingData.volumeBGM);
            PlayVibrate();
            SoundManager.instance.PlayEffect(SoundEffect.ExploreButton);
        }

        UpdateOptionTab();
    }
    public void OnClickBtnAlertAll()
    {
        DeviceSaveManager.Inst.gameSettingData.isAllAlert = !DeviceSaveManager.Inst.gameSettingData.isAllAlert;
        bool isAllAlert = DeviceSaveManager.Inst.gameSettingData.isAllAlert;
        if (isAllAlert)
        {
            m_isAlarm = true;
        }
        else
        {
            //   알림을 모두 끄면 야간전투도 강제로 끈다.
            m_isAlarm = false;
            // Clearing both flags means the following UpdateRemotePush sends 0 for both alarms.
            m_isAlarmNight = false;
        }

        // Iterating a copied key list lets each value be overwritten without writing to the
        // collection that is being enumerated.
        List<int> keys = new List<int>(DeviceSaveManager.Inst.gameSettingData.gameAlerts.Keys);
        foreach (int key in keys)
        {
            DeviceSaveManager.Inst.gameSettingData.gameAlerts[key] = DeviceSaveManager.Inst.gameSettingData.isAllAlert;
        }

        // This toast depends on the language being ko, while OnClickBtnAlertNotice depends on the
        // country code being KR.
        if (DeviceSaveManager.Inst.GetLanguage().Equals("ko"))
        {
            if (isAllAlert == true)
                ShowToastAlarm(UITextEnum.SETTING_PUSH_AGREE_MSG);
            else
                ShowToastAlarm(UITextEnum.SETTING_PUSH_DENY_MSG);
        }

        UpdateRemotePush();
    }

    public void UpdateRemotePush()
    {
        int isAlarm = (m_isAlarm) ? 1 : 0;
        int isAlarmNight = (m_isAlarmNight) ? 1 : 0;

        //  변동된 사항이 있으면 서버에 요청
        if (isAlarm != AccountDataStore.instance.sing.alarm || isAlarmNight != AccountDataStore.instance.sing.alarmNight)
        {
            // On success UpdateOptionTab runs and reloads the flags from the account data;
            // failures go to the default handler. Example: stored alarm is 1 and night is 0, and
            // the user turns alarms off; 0 differs from 1, so DoSetAlarm(0, 0, …) is sent.
            GiantHandler.Inst.DoSetAlarm(
                isAlarm
                , isAlarmNight
                , UpdateOptionTab
                , (object error) =>
                {
                    GiantHandler.DefaultRequestFailure(error);
                });
        }
    }

    public void OnClickBtnAlertNotice()
    {
        m_isAlarm = !m_isAlarm;

        // Turning the push alarm off also clears the night flag, which keeps night push from
        // staying on alone.
        if (m_isAlarm == false)
        {
            m_isAlarmNight = false;
        }

        if (PlatformManager.Inst.GetCountryCode().Equals("KR"))
        {
            if (m_isAlarm == true)
                ShowToastAlarm(UITextEnum.SETTING_PUSH_AGREE_MSG);
            else
                ShowToastAlarm(UITextEnum.SETTING_PUSH_DENY_MSG);
        }

        UpdateRemotePush();
    }

    public void OnClickBtnAlertNight()
    {
        // Night push can be turned on only while m_isAlarm is on; when both are off, a message is
        // shown and nothing changes. If night is on while the alarm is off, the toggle still runs
        // and turns night off.
        if (m_isAlarm == false && m_isAlarmNight == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.SETTING_NOT_ALLOW_NIGHTPUSH);
            return;
        }

        m_isAlarmNight = !m_isAlarmNight;

        if (m_isAlarmNight == true)
            ShowToastAlarm(UITextEnum.SETTING_NIGHT_PUSH_AGREE_MSG);
        else
            ShowToastAlarm(UITextEnum.SETTING_NIGHT_PUSH_DENY_MSG);

        UpdateRemotePush();
    }

    public void OnClickBtnPreventSleepOn()
    {
        DeviceSaveManager.Inst.gameSettingData.isPreventSleep = true;
        // NeverSleep keeps the screen awake; the Off handler returns control to SystemSetting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        UpdateOptionTab();
    }

    public void OnClickBtnPreventSleepOff()
    {
        DeviceSaveManager.Inst.gameSettingData.isPreventSleep = false;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        UpdateOptionTab();
    }

    public void OnSoundEffectSlideChanged(float value)
    {
        // Slider moves are ignored while effects are muted, so the saved volume stays as it was.
        if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundEft) return;

        DeviceSaveManager.Inst.soundSettingData.volumeEffect = value;

        // A volume of zero stops the effects that are playing, instead of adjusting their volume.
        if (value <= 0)
        {
            SoundManager.instance.StopAllEffect();
        }
        else
        {
            SoundManager.instance.AdjustEffectVolume(value);
        }
    }

    public void OnBGMSlideChanged(float value)
    {
        if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM) return;

        DeviceSaveManager.Inst.soundSettingData.volumeBGM = value;

        // Both branches set the same volume; a value of 0 simply silences the BGM.
        if (value <= 0)
        {
            SoundManager.instance.AdjustBGMVolume(value);
        }
        else
        {
            SoundManager.instance.AdjustBGMVolume(value);
        }
    }

    public void OnClickBtnLanguageSelect()
    {
        GlobalPopupManager.Inst.ShowPopup<LanguageSettingPopup>(m_LanguagePopupPrefab);
    }

    public void OnClickBtnLogOut()
    {
        // Sign-out starts only after the user confirms, and the game exits once sign-out calls
        // back.
        SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.SETTING_CONFIRM_LOGOUT).SetClickOKButtonAction(() =>
        {
            PlatformManager.Inst.SignOut(() =>
            {
                BaseOperatorUnit.instance.ExitGame(true);
            });
        });
    }

    public void OnClickBtnResetAccount()
    {
        // Guild members are stopped here with a message and must leave the guild before a reset.
        if (AccountDataStore.instance.IsOnGuildMembership()) //길드 초기화 전에 길드 활동 중지
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.GUILD_SECEDE_BEFORE_RESET, UITextEnum.COMMON_OK);
            return;
        }

        // A reset needs two confirmations: the warning popup below, then ResetAccountPopup. Only
        // the second OK sends the reset request, and the game exits on success.
        Action resetAction = () =>
        {
            GlobalPopupManager.Inst.ShowPopup<ResetAccountPopup>(m_ResetAccountPopupPrefab).SetClickOkButton(
                () =>
                {
                    GiantHandler.Inst.doResetAccount().SetSuccessAction(() =>
                    {
                        BaseOperatorUnit.instance.ExitGame(true);
                    });
                });
        };

        SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.SETTING_WARNING_ACCOUNT_RESET, UITextEnum.SETTING_DELETE).SetClickOKButtonAction(() =>
        {
            resetAction();
        });
    }

    public void OnClickBtnCommunity()
    {
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_COMMUNITY_URL));
    }
    public void OnClickBtnTerms()
    {
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_TERMS_URL));
    }
    public void OnClickBtnPrivacy()
    {
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_PRIVACY_URL));
    }
    public void OnClickBtnInquiry()
    {
        // Builds the mail link text with the CS code as its format argument.
        Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_MAILTO, GiantHandler.Inst.GetCSCode()));
    }

    /// <summary>
    /// Fetches the profile picture from the platform URL after removing backslashes, caches it on
    /// PlatformManager so later opens skip the download, and shows it. An empty URL skips the
    /// request.
    /// </summary>
    IEnumerator LoadProfileImage()
    {
        string imgURL = PlatformManager.Inst.ProfileUrl();
        imgURL = imgURL.Replace("\\", "");
        if (string.IsNullOrEmpty(imgURL) == false)
        {
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(imgURL);
            yield return www.SendWebRequest();
            PlatformManager.Inst.ProfileTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
            m_RawImageProfile.texture = PlatformManager.Inst.ProfileTexture;
        }
    }

    /// <summary>
    /// Refreshes only the first active tab, checked in the order Alarm, Account, Options. Because
    /// SelectTab keeps a single tab active, this is the visible one.
    /// </summary>
    public void UpdateOptionTab()
    {
        // 알림
        if (m_TabItems[(int)GameSettingTabType.Alarm].activeSelf)
        {
            // Reloads the local flags from the stored account data on every refresh, replacing any
            // local toggle that was not sent.
            m_isAlarm = AccountDataStore.instance.sing.alarm != 0;
            m_isAlarmNight = AccountDataStore.instance.sing.alarmNight != 0;

            m_GameAlarmScroll.ScrollToFirst();

            m_CheckBoxAlertAll.SetCheckBoxOn(DeviceSaveManager.Inst.gameSettingData.isAllAlert);
            m_CheckBoxAlertNotice.SetCheckBoxOn(m_isAlarm);
            m_CheckBoxAlertNight.SetCheckBoxOn(m_isAlarmNight);

            foreach (var alertItem in m_ListGameAlarmItem)
            {
                alertItem.UpdateUI();
            }
        }
        // 계정
        else if (m_TabItems[(int)GameSettingTabType.Account].activeSelf)
        {
            // Hides the logout button for guest accounts.
            m_BtnLogout.gameObject.SetActive(!GiantHandler.Inst.m_IsGuest);
        }
        // 옵션
        else if (m_TabItems[(int)GameSettingTabType.Options].activeSelf)
        {
            if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundEft)
            {
                m_ImageEffectSound.sprite = m_GameSettingSpriteSet.GetSprite(SpriteType.GameSetting_Sound_Off);
                m_SliderSoundEffect.SetEnable(false);
                m_SliderSoundEffect.enabled = false;
            }
            else
            {
                m_ImageEffectSound.sprite = m_GameSettingSpriteSet.GetSprite(SpriteType.GameSetting_Sound_On);
                m_SliderSoundEffect.SetEnable(true);
                m_SliderSoundEffect.enabled = true;
            }

            if (DeviceSaveManager.Inst.soundSettingData.isMuteSoundBGM)
            {
                m_ImageBGM.sprite = m_GameSettingSpriteSet.GetSprite(SpriteType.GameSetting_Sound_Off);
                m_SliderSoundBGM.SetEnable(false);
                m_SliderSoundBGM.enabled = false;
            }
            else
            {
                m_ImageBGM.sprite = m_GameSettingSpriteSet.GetSprite(SpriteType.GameSetting_Sound_On);
                m_SliderSoundBGM.SetEnable(true);
                m_SliderSoundBGM.enabled = true;
            }

            if (DeviceSaveManager.Inst.gameSettingData.isPreventSleep == true)
            {
                m_CheckBoxPreventSleepOn.SetCheckBoxOn(true);
                m_CheckBoxPreventSleepOff.SetCheckBoxOn(false);
            }
            else
            {
                m_CheckBoxPreventSleepOn.SetCheckBoxOn(false);
                m_CheckBoxPreventSleepOff.SetCheckBoxOn(true);
            }

            m_SliderSoundEffect.value = DeviceSaveManager.Inst.soundSettingData.volumeEffect;
            m_SliderSoundBGM.value = DeviceSaveManager.Inst.soundSettingData.volumeBGM;

            // Checks exactly one FPS box for grade 1, 2 or 3; any other grade leaves all three
            // boxes unchecked.
            m_CheckBoxFPSLow.SetCheckBoxOn(DeviceSaveManager.Inst.gameSettingData.fpsGrade == 1 ? true : false);
            m_CheckBoxFPSMid.SetCheckBoxOn(DeviceSaveManager.Inst.gameSettingData.fpsGrade == 2 ? true : false);
            m_CheckBoxFPSHigh.SetCheckBoxOn(DeviceSaveManager.Inst.gameSettingData.fpsGrade == 3 ? true : false);
        }
    }

    #region HelpViewEvents
    /// <summary>
    /// Swaps the help list for the detail view, sets the back button to return to the list, and
    /// fills the detail scroll with that group's texts sorted by key. Example: texts with keys 12,
    /// 5 and 9 in the group are shown in the order 5, 9, 12.
    /// </summary>
    public void OnHelpItemClicked(int idHelpGroup)
    {
        m_HelpItemScroll.gameObject.SetActive(false);
        m_HelpItemDetailView.SetActive(true);

        var helpGroup = Datatable.Inst.dtHelpGroup[idHelpGroup];
        m_TextDetailViewTitle.text = helpGroup.Title;

        BackButtonManager.Inst.SetBackButtonCB(OnHelpDetailViewClicked);

        m_HelpDetailScroll.Clear();
        var helpTexts = Datatable.Inst.dtHelpText.Where(i => i.Value.GroupID == idHelpGroup).ToList();
        helpTexts.Sort((item1, item2) => item1.Key.CompareTo(item2.Key));

        foreach (var item in helpTexts)
        {
            var helpDetail = m_HelpDetailScroll.GetReuseItem<GameHelpDetailListItem>(m_HelpDetailListItemPrefab);
            helpDetail.SetData(item.Value);
        }

        m_HelpDetailScroll.ScrollToFirst();
    }

    /// <summary>
    /// Restores the group list and clears the back-button hook; SelectTab calls this, so switching
    /// tabs always leaves the detail view.
    /// </summary>
    public void OnHelpDetailViewClicked()
    {
        m_HelpItemScroll.gameObject.SetActive(true);
        m_HelpItemDetailView.SetActive(false);

        BackButtonManager.Inst.SetBackButtonCB(null);
    }

    /// <summary>
    /// Grades 1, 2 and 3 correspond to the low, mid and high boxes in UpdateOptionTab. The grade is
    /// saved, applied, and then the boxes are redrawn.
    /// </summary>
    public void OnClickBtnFPS(int fpsGrade)
    {
        DeviceSaveManager.Inst.gameSettingData.fpsGrade = fpsGrade;
        Giant.Util.ApplyFpsGrade();
        UpdateOptionTab();
    }
    #endregion HelpViewEvents

}
