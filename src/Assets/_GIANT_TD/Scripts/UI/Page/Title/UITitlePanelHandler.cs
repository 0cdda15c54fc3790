/*
 * Drives the title screen: download progress popup, loading effect, terms popup, touch-to-start
 * and the back key. Start waits until the GameManager singleton exists, then subscribes to
 * GameManager and Global events, and OnDestroy removes them. Input is gated by m_bIsLocked, which
 * is true whenever the touch-to-start image is hidden. OnReadyTouchToStart unlocks input and
 * stores the callback to run on touch, and the first touch locks again before running it. When
 * login completes, the lobby scene is loaded.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITitlePanelHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject m_LoadingEffect;
    
    [SerializeField]
    private GameObject m_ImgTouchToStart;
    
    [SerializeField]
    private TermsOfServicePopup m_TermsOfServicePopupPrefab;

    public GameObject m_Popup_Download;
    public Text m_Text_Download;
    public STGauge m_DownloadGauge;
    
    /// <summary>
    /// Blocks both screen touches and Escape handling while set.
    /// </summary>
    private bool m_bIsLocked = false;
    
    private IEnumerator Start()
    {
        EnableTouchToStart(false);
        
        // Polls once per frame. No subscription happens until the singleton appears.
        while (GameManager.Inst == null)
        {
            yield return null;
        }
        
        GameManager.Inst.evtDownloadStart += OnDownloadStart;
        GameManager.Inst.evtDownloadCompleted += OnDownloadCompleted;
        GameManager.Inst.evtDownloadProgress += OnDownloading;
        // Asset init completion goes straight to GameManager's own login handler rather than to a
        // handler in this class.
        GameManager.Inst.evtAssetInitCompleted += GameManager.Inst.OnStartHiveLogin;
        GameManager.Inst.evtGameLoginCompleted += OnGameLoginCompleted;
        GameManager.Inst.evtReadyTouchToStart += OnReadyTouchToStart;

        Global.Inst.evtGlobalInitialized += OnGlobalInitialized;
        
        Global.Inst.evtLoadingStart += OnLoadingStart;
        Global.Inst.evtLoadingEnd   += OnLoadingEnd;


    }

    private void OnDestroy()
    {
        // The Global handlers are removed only when GameManager still exists.
        if (GameManager.Inst != null)
        {
            GameManager.Inst.evtDownloadStart -= OnDownloadStart;
            GameManager.Inst.evtDownloadCompleted -= OnDownloadCompleted;
            GameManager.Inst.evtDownloadProgress -= OnDownloading;
            GameManager.Inst.evtAssetInitCompleted -= GameManager.Inst.OnStartHiveLogin;
            GameManager.Inst.evtGameLoginCompleted -= OnGameLoginCompleted;
            GameManager.Inst.evtReadyTouchToStart -= OnReadyTouchToStart;
            Global.Inst.evtGlobalInitialized -= OnGlobalInitialized;

            Global.Inst.evtLoadingStart -= OnLoadingStart;
            Global.Inst.evtLoadingEnd   -= OnLoadingEnd;
        }
    }
    
    private void OnDownloadStart()
    {
        m_Popup_Download.SetActive(true);
    }

    private void OnDownloadCompleted()
    {
        m_Popup_Download.SetActive(false);
    }

    private void OnDownloading(int current, int total)
    {
        m_Text_Download.text = AL.Util.StringFormat("{0} / {1}",  current, total);
        // For example, 30 of 120 fills a quarter of the gauge. This is float division, so a total
        // of 0 does not throw.
        float val = (float)current / (float)total;
        m_DownloadGauge.fillAmount = val;
    }

    private bool m_bIsManualLogin = false;

    private Action evtTouchToStart;
    private void OnReadyTouchToStart(bool isManualLogin, Action evtTouchToStart)
    {
        m_bIsManualLogin = isManualLogin;
        
        EnableTouchToStart(true);
        
        // This callback runs on the next touch and is replaced by each later ready event.
        this.evtTouchToStart = evtTouchToStart;
    }
    
    private void OnGlobalInitialized()
    {
        SoundManager.instance.PlayBGM(SoundBGM.Title, true, true);
        
        // The terms popup is shown whenever the saved terms version differs from the version in
        // the settings table.
        if (DeviceSaveManager.Inst.GetTermsVersion() != Datatable.Inst.settingData.TermsOfServiceVersion)
        {
            GlobalPopupManager.Inst.ShowPopup<TermsOfServicePopup>(m_TermsOfServicePopupPrefab);
        }
    }
    
    private void OnGameLoginCompleted()
    {
        BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Lobby);
    }

    public void OnClickBtn_TouchScreen()
    {
        if (m_bIsLocked == true) return;
        
        // Locking again before the callback runs means repeated taps run it only once per ready
        // event.
        EnableTouchToStart(false);
        
        evtTouchToStart?.Invoke();
    }
    
    public void OnClickBtnCPIButton()
    {
        PlatformManager.Inst.ShowOfferwall();
    }

    private void EnableTouchToStart(bool val)
    {
        m_bIsLocked = (val == false);
        m_ImgTouchToStart.SetActive(val);
    }
    
    #region Loading

    private void OnLoadingStart()
    {
        // Cancelling a pending hide keeps the effect visible when a new load starts within 0.1
        // seconds of the last one ending.
        CancelInvoke(nameof(StopLoadingEffect));
        PlayLoadingEffect();
    }
    private void OnLoadingEnd()
    {
        Invoke(nameof(StopLoadingEffect), 0.1f);
    }
    
    private void PlayLoadingEffect()
    {
        m_LoadingEffect.SetActive(true);
    }
    
    private void StopLoadingEffect()
    {
        m_LoadingEffect.SetActive(false);
    }
    #endregion

    private void Update()
    {
        if (!m_bIsLocked && Input.GetKeyDown(KeyCode.Escape))
        {
            for (int i = 0; i < PopupManager.count; i++)
            {
                var manager = PopupManager.ManagerAt(i);
                if (manager == null) continue;
                // The first manager that closes a popup consumes the key. The game exits only when
                // no manager closes one.
                if (manager.HideLastPopupByBackButtonManager())
                {
                    return;
                }
            }
            
            BaseOperatorUnit.instance.ExitGame(false);
        }
    }
}
