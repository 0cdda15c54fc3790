/*
 * Shows a notification marker on the lobby achievement button while any achievement reward is
 * claimable, and opens the achievement panel on click. It subscribes to user-data updates on start
 * and re-checks the marker only when an update carries the Achieve flag.
 */
using UnityEngine;

public class AchieveButtonItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    GameObject m_ObjectNoti;

    #endregion

    #region Mono Methods
    void Start()
    {
        GiantHandler.Inst.updateUserDelegate += UpdateUserData;
        CheckNoti();
    }
    void OnDestroy()
    {
        // Unsubscribing stops the handler from calling UpdateUserData on a destroyed object.
        GiantHandler.Inst.updateUserDelegate -= UpdateUserData;
    }
    #endregion

    #region Callback Methods
    public void OnClickBtnAchievement()
    {
        // Passes 1 when IsCurrentDungeonSearch is true, otherwise 0, as the panel's extra
        // argument.
        PanelManager.inst.PushPanel(PanelType.Achievement,false, AccountDataStore.instance.IsCurrentDungeonSearch() ? 1 : 0);

    }
    #endregion

    #region Private Methods
    private void CheckNoti()
    {
        m_ObjectNoti.SetActive(AccountDataStore.instance.IsExistAchieveRewardAble());
    }

    private void UpdateUserData(UserDataFlag updateFlag)
    {
        // Updates without the Achieve bit leave the marker as it is.
        if ((updateFlag & UserDataFlag.Achieve) == 0)
        {
            return;
        }

        CheckNoti();
    }

    #endregion

}
