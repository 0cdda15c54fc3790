/*
 * A Unity component that shows one player-data field, chosen by m_DataFieldType, on an optional
 * value label, max label, gauge and countdown label. It registers with PlayerDataStore in Start,
 * unregisters in OnDestroy, and requests a refresh on every OnEnable. UpdateData is the
 * IPlayerDataField callback, and it picks a display path from the configured field type. Capped
 * resources animate their number and fill the gauge from current/max. DungeonToken and Energy also
 * restart a countdown coroutine whose completion callback calls SetRemainTime again.
 */
using GiantAPI;
using STExtensions;
using UnityEngine;

public class PlayerDataCallbackLinker : MonoBehaviour, IPlayerDataField
{
    /// <summary>
    /// Every display path null-checks its widget, so any of these serialized references may be left
    /// unassigned.
    /// </summary>
    [SerializeField] private STText      m_Text          = null;

    [SerializeField] private STText      m_MaxText       = null;

    /// <summary>
    /// Only DungeonToken and Energy ever supply an end time, so for other field types this label
    /// stays hidden.
    /// </summary>
    [SerializeField] private STText      m_RemainTimeText = null;

    [SerializeField] private STGauge     m_Gauge         = null;

    /// <summary>
    /// Decides both which store callback this registers for and which case UpdateData takes.
    /// </summary>
    [SerializeField] private PlayerDataFieldType m_DataFieldType;

    /// <summary>
    /// Kept so SetRemainTime can stop the running countdown before it starts another.
    /// </summary>
    private Coroutine                    m_RemainTimeCouroutine = null;

    private void Start()
    {
        PlayerDataStore.RegisterCallback(m_DataFieldType, this);
    }

    private void OnEnable()
    {
        // Unity stops coroutines when an object is disabled, so enabling it again refreshes the
        // value and restarts the countdown.
        PlayerDataStore.PlayerData.Refresh(m_DataFieldType, this);
        SetRemainTime();
    }

    private void OnDestroy()
    {
        PlayerDataStore.UnregisterCallback(m_DataFieldType, this);
    }

    public void UpdateData(PlayerDataFieldType type, string data)
    {
        // Switches on the configured field, not the type argument; data is read only for the name
        // and the default case.
        switch(m_DataFieldType) {
            case PlayerDataFieldType.PlayerName: {
                SetPlayerName(data);
                break;
            }

            case PlayerDataFieldType.PlayerXP: {
                // XP goes through the float overload, so a rate of 0.425 animates the label to
                // 42.5 and fills the gauge to 0.425.
                ChangeNumberAnimation(Datatable.Inst.GetMasterExpRate(PlayerDataStore.PlayerData.PlayerXP, PlayerDataStore.PlayerData.PlayerLv));
                break;
            }

            case PlayerDataFieldType.Ether: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Ether, PlayerDataStore.PlayerData.MaxEther);
                break;
            }

            case PlayerDataFieldType.Gold: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Gold);
                break;
            }

            case PlayerDataFieldType.Ethereum: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Ethereum);
                break;
            }

            case PlayerDataFieldType.Cash: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Cash);
                break;
            }

            case PlayerDataFieldType.DarkEther: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.DarkEther, PlayerDataStore.PlayerData.MaxDarkEther);
                break;
            }

            case PlayerDataFieldType.Lumber: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Lumber, PlayerDataStore.PlayerData.MaxLumber);
                break;
            }

            case PlayerDataFieldType.Cubic: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.Cubic, PlayerDataStore.PlayerData.MaxCubic);
                break;
            }

            case PlayerDataFieldType.GuildPoint: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.GuildPoint);
                break;
            }

            case PlayerDataFieldType.GuildCoin: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.GuildCoin);
                break;
            }

            case PlayerDataFieldType.GuildDarkEther: {
                // The true flag adds a K suffix to the cap, so a max of 1200 shows as "1,200 K" in
                // a comma-grouping culture.
                ChangeNumberAnimation(PlayerDataStore.PlayerData.GuildDarkEther, PlayerDataStore.PlayerData.MaxGuildDarkEther, true);
                break;
            }

            case PlayerDataFieldType.GuildLumber: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.GuildLumber, PlayerDataStore.PlayerData.MaxGuildLumber, true);
                break;
            }

            case PlayerDataFieldType.GuildCubic: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.GuildCubic, PlayerDataStore.PlayerData.MaxGuildCubic, true);
                break;
            }

            case PlayerDataFieldType.DungeonToken: {
                // Current and max share one label here, and m_MaxText is not used.
                ChangeNumberAnimationSingle(PlayerDataStore.PlayerData.DungeonToken, PlayerDataStore.PlayerData.MaxDungeonToken);
                SetRemainTime();
                break;
            }

            case PlayerDataFieldType.Energy: {
                ChangeNumberAnimationSingle(PlayerDataStore.PlayerData.Energy, PlayerDataStore.PlayerData.MaxEnergy);
                SetRemainTime();
                break;
            }

            case PlayerDataFieldType.NormalTicket: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.NormalTicket);
                break;
            }

            case PlayerDataFieldType.SpecialTicket: {
                ChangeNumberAnimation(PlayerDataStore.PlayerData.SpecialTicket);
                break;
            }

            // Field types without their own case show the raw string unchanged.
            default: {
                if(m_Text != null) {
                    m_Text.text = data;
                }
                break;
            }
        }
    }

    private void ChangeNumberAnimation(int current)
    {
        if(m_Text != null) {
            m_Text.ChangeNumberAnimation(current, m_DataFieldType.GetFormatText());
        }
    }

    private void ChangeNumberAnimation(int current, int max, bool isGuildResource = false)
    {
        ChangeNumberAnimation(current);

        if(m_MaxText != null) {
            if(isGuildResource) {
                // COMMON_FORMAT_MAX wraps the formatted cap, which is grouped with N0 and has no
                // decimals.
                m_MaxText.text = Datatable.Inst.GetUIText(GiantAPI.UITextEnum.COMMON_FORMAT_MAX, AL.Util.StringFormat("{0} K", max.ToString("N0")));
            } else {
                m_MaxText.text = Datatable.Inst.GetUIText(GiantAPI.UITextEnum.COMMON_FORMAT_MAX, max.ToString("N0"));
            }

        }
        if(m_Gauge != null) {
            // The gauge shows the ratio, so 30 of 120 gives 0.25.
            m_Gauge.fillAmount = (float)current / max;
        }
    }

    private void ChangeNumberAnimationSingle(int current, int max)
    {
        if(m_Text != null) {
            // "{0:N0}" is inserted as literal text, so a max of 50 yields "{0:N0} / 50". This
            // leaves a placeholder for the animated current value.
            m_Text.ChangeNumberAnimation(current, AL.Util.StringFormat("{0} / {1}", "{0:N0}", max.ToString("N0")));
        }

        if(m_Gauge != null) {
            m_Gauge.fillAmount = (float)current / max;
        }
    }

    private void ChangeNumberAnimation(float rate)
    {
        if(m_Text != null) {
            // The label is switched to float mode before it animates a fractional percentage.
            m_Text.SetUseFloat(true);
            m_Text.ChangeNumberAnimation(rate * 100, m_DataFieldType.GetFormatText());
        }

        if(m_Gauge != null) {
            m_Gauge.fillAmount = rate;
        }
    }

    private void SetPlayerName(string data)
    {
        if(m_Text == null) {
            return;
        }

        // Until a nickname has been set, the label shows the nickname-input prompt instead of
        // data.
        if(!PlayerDataStore.PlayerData.IsNicknameInited) {
            m_Text.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_NICKNAME_INPUT);
        } else {
            m_Text.text = data;
        }
    }

    private void SetRemainTime()
    {
        // A coroutine cannot be started on an inactive object, so this returns early. OnEnable
        // calls this method again once the object is active.
        if(!gameObject.activeInHierarchy || m_RemainTimeText == null) {
            return;
        }

        // Any field type other than DungeonToken and Energy keeps 0, which hides the countdown
        // label below.
        long remainTime = 0;

        switch(m_DataFieldType) {
            case PlayerDataFieldType.DungeonToken: {
                remainTime = AccountDataStore.instance.user.dungeonTokenEndTime;
            }
            break;

            case PlayerDataFieldType.Energy: {
                remainTime = AccountDataStore.instance.user.energyEndTime;
            }
            break;
        }

        // Stopping the previous countdown first ensures only one countdown coroutine runs at a
        // time.
        if(m_RemainTimeCouroutine != null) {
            StopCoroutine(m_RemainTimeCouroutine);
            m_RemainTimeCouroutine = null;
        }

        if(remainTime <= 0) {
            m_RemainTimeText.gameObject.SetActive(false);
            return;
        }

        m_RemainTimeText.gameObject.SetActive(true);
        // When the countdown ends, the callback calls SetRemainTime again. It re-reads the end
        // time and then restarts the countdown or hides the label.
        m_RemainTimeCouroutine = StartCoroutine(Giant.Util.CheckRemainTime(m_RemainTimeText, remainTime, () => { SetRemainTime(); }));
    }
}
