/*
 * Grays out the guild entry button for players without guild membership, checking each time it is
 * enabled. A click either shows the not-signed-up message or loads the GuildBase scene.
 */
using UnityEngine;

public class GuildButtonItem : MonoBehaviour
{
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup;

    private void OnEnable()
    {
        CheckGrayScale();
    }

    private void CheckGrayScale()
    {
        m_GrayScaleGroup.SetActive(!AccountDataStore.instance.IsOnGuildMembership());
    }

    public void OnClickBtn()
    {
        if (!AccountDataStore.instance.IsOnGuildMembership())
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.GUILD_NON_SIGNUP_MESSAGE);
            return;
        }

        BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.GuildBase, false, null, false);
    }
}
