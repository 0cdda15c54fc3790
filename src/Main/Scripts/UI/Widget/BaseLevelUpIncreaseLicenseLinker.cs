/*
 * Plays the level up row for one capped resource: energy, ether or dungeon tokens. It shows the
 * resource's cap before and after the new base level. SetData picks the resource. The Show
 * coroutine then reads both caps from the level table, sets the icon and name, and starts a
 * count-up on the new value together with a grow-and-shrink pulse of the row. Each animation
 * reports to EndChecker, and Show returns only after both have finished, so a caller that yields
 * on it waits for the whole effect.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BaseLevelUpIncreaseLicenseLinker : MonoBehaviour
{
    #region Params

    [SerializeField]
    STImage m_ImageIcon;

    [SerializeField]
    STText m_BeforeText;

    [SerializeField]
    STText m_AfterText;

    [SerializeField]
    STText m_TextName;

    [SerializeField]
    SpriteSet m_MaxWealthIconSpriteSet;
    #endregion

    #region Private Fields
    /// <summary>
    /// Show polls this each frame; EndChecker sets Complete.
    /// </summary>
    private WaitState m_State;

    private BaseLevelUpLicenseType m_BaseLevelUpLicenseType;
    private int m_BeforeValue;
    private int m_AfterValue;

    /// <summary>
    /// How many animations must report back and how many have; both are reset in ShowAnimation.
    /// </summary>
    private int m_AnimationTargetEndCount;
    private int m_CurrentAnimationEndCount;

    private PlayerDataFieldType m_PlayerDataFieldType;

    enum WaitState { Wait, Complete }
    #endregion

    #region Public Mehotds

    /// <summary>
    /// Must be called before Show, because Init picks the value source, icon and name from this
    /// type.
    /// </summary>
    public void SetData(BaseLevelUpLicenseType type)
    {
        m_BaseLevelUpLicenseType = type;
    }

    /// <summary>
    /// Returns only after both the count-up and the scale animation have called EndChecker.
    /// </summary>
    public IEnumerator Show()
    {
        Init();

        //==== Number / Scale Animation 시작

        ShowAnimation();

        while(m_State != WaitState.Complete)
        {
            yield return null;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// 컴포넌트 초기화 및 변화값 세팅
    /// </summary>
    private void Init()
    {
        // Reset to Wait so a repeated Show waits again instead of returning at once.
        m_State = WaitState.Wait;

        // Before and after caps come from level table entries level - 1 and level, so both must
        // exist; at level 5, entry 4 gives the old cap and entry 5 the new one.
        var level = PlayerDataStore.PlayerData.PlayerLv;

        switch (m_BaseLevelUpLicenseType)
        {
            case BaseLevelUpLicenseType.Energy:
                {
                    m_BeforeValue = Datatable.Inst.dtLevelData[level - 1].MaxEnergyCharge;
                    m_AfterValue = Datatable.Inst.dtLevelData[level].MaxEnergyCharge;
                    m_PlayerDataFieldType = PlayerDataFieldType.Energy;

                    m_ImageIcon.sprite = m_MaxWealthIconSpriteSet.GetSprite(SpriteType.Max_Wealth_Item_Energy);
                    m_TextName.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_BASELVUP_ENERGY);
                }
                break;
            case BaseLevelUpLicenseType.Ether:
                {
                    m_BeforeValue = Datatable.Inst.dtLevelData[level - 1].MaxEther;
                    m_AfterValue = Datatable.Inst.dtLevelData[level].MaxEther;
                    m_PlayerDataFieldType = PlayerDataFieldType.Ether;

                    m_ImageIcon.sprite = m_MaxWealthIconSpriteSet.GetSprite(SpriteType.Max_Wealth_Item_Ether);
                    m_TextName.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_BASELVUP_ETHER);
                }
                break;
            case BaseLevelUpLicenseType.DungeonToken:
                {
                    m_BeforeValue = Datatable.Inst.dtLevelData[level - 1].MaxDungeonToken;
                    m_AfterValue = Datatable.Inst.dtLevelData[level].MaxDungeonToken;
                    m_PlayerDataFieldType = PlayerDataFieldType.DungeonToken;

                    m_ImageIcon.sprite = m_MaxWealthIconSpriteSet.GetSprite(SpriteType.Max_Wealth_Item_DungeonToken);
                    m_TextName.text = Datatable.Inst.GetUIText(UITextEnum.POPUP_BASELVUP_DUNGEON_TOKEN);
                }
                break;
        }
    }

    /// <summary>
    /// With a target of 2, the first call leaves the state at Wait and the second sets Complete,
    /// whichever animation finishes first.
    /// </summary>
    private void EndChecker()
    {
        ++m_CurrentAnimationEndCount;

        if(m_AnimationTargetEndCount <= m_CurrentAnimationEndCount)
        {
            m_State = WaitState.Complete;
        }
    }
    #endregion

    #region Animation

    private void ShowAnimation()
    {
        // The old cap is shown once as fixed text; the after text starts at the same number and
        // counts up to the new cap in 0.4 seconds.
        m_BeforeText.text = Giant.Util.ConvertToPriceMark(m_BeforeValue.ToString());
        m_AfterText.ChangeNumberInit(m_BeforeValue, m_PlayerDataFieldType.GetFormatText());

        m_AnimationTargetEndCount = 2;
        m_CurrentAnimationEndCount = 0;
        // The target count is set before the delayed call, so both callbacks compare against 2;
        // the two animations start together 0.05 seconds later.
        DOVirtual.DelayedCall(0.05f, () =>
        {
            m_AfterText.ChangeNumberAnimation(m_AfterValue, m_PlayerDataFieldType.GetFormatText(), 0.4f, () => EndChecker());
            ScaleAnimation(transform, () => EndChecker());
        });

    }

    /// <summary>
    /// Grows to 1.5 times in 0.2 seconds, then shrinks back to exactly Vector3.one in 0.1 seconds,
    /// and only after that calls endCB, about 0.3 seconds in all.
    /// </summary>
    private void ScaleAnimation(Transform targetTransform, Action endCB)
    {
        targetTransform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f).OnCompleteAppend(() =>
        {
            targetTransform.DOScale(Vector3.one, 0.1f).OnCompleteAppend(() =>
            {
                if (endCB != null)
                {
                    endCB.Invoke();
                }
            });
        });

    }
    #endregion
}
