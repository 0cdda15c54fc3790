/*
 * One reusable row of the target-guild list. SetData resets what a removal animation may have
 * changed and stores the guild id and tap callback. UpdateUI then draws the guild's name, level
 * and numbered entries from guildBattleTargetDic. A tap forwards the id to the callback, and
 * DoRemoveAnimation calls its action once the animation completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildBattleTargetListItem : STScrollRectItem
{
    [SerializeField]
    private GameObject m_SelectImage;
    [SerializeField]
    private GuildGiantNumberListItem[] m_GuildGiantNumList;
    [SerializeField]
    private STText m_GuildNameText;
    [SerializeField]
    private STText m_GuildLevelText;
    [SerializeField]
    private GameObject m_RemoveObject;
    [SerializeField]
    private STAnimationItem m_AnimationItem;
    [SerializeField]
    private RectTransform m_AnimationRoot;
    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private string m_IdTargetGuild;
    private System.Action<string> m_SelectAction;

    /// <summary>
    /// Read only in UpdateUI, so RemoveMode must be set before UpdateUI is called.
    /// </summary>
    bool m_IsRemoveMode;
    public bool RemoveMode
    {
        set
        {
            m_IsRemoveMode = value;
        }
    }

    public void SetData(string idTargetGuild, System.Action<string> selectAction)
    {
        // A reused row may have been faded and moved by a removal animation; the alpha and
        // position are restored and the animator is stopped.
        m_CanvasGroup.alpha = 1f;
        m_AnimationRoot.anchoredPosition = Vector2.zero;

        m_AnimationItem.animator.enabled = false;

        SetSelect(false);
        m_IdTargetGuild = idTargetGuild;
        m_SelectAction = selectAction;
    }


    public void UpdateUI()
    {
        GuildBattleTarget gbt = AccountDataStore.instance.guildBattleTargetDic[m_IdTargetGuild];

        m_GuildNameText.text = gbt.name;
        m_GuildLevelText.text = gbt.level.ToString();

        for (int i = 0; i < m_GuildGiantNumList.Length; ++i)
        {
            // Each numbered entry gets the guild id and its 1-based position.
            m_GuildGiantNumList[i].SetData(m_IdTargetGuild, i + 1);
        }

        m_RemoveObject.SetActive(m_IsRemoveMode);
    }

    public void OnClickItem()
    {
        if (m_SelectAction != null)
        {
            m_SelectAction(m_IdTargetGuild);
        }
    }

    public void DoRemoveAnimation(System.Action completeAction)
    {
        // Turned back on here because SetData disables it.
        m_AnimationItem.animator.enabled = true;

        m_AnimationItem.Play().SetOnCompleteAction(item => {
            completeAction();
        });
    }

    public void SetSelect(bool val)
    {
        m_SelectImage.SetActive(val);
    }
}
