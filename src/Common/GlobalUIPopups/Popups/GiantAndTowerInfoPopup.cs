/*
 * Shows a detail popup for either a giant or a tower by passing an id and a target slot id to one
 * generated info item, and optionally wires left and right arrow navigation back to the caller.
 * Show expects four arguments in order: a bool choosing giant or tower, the id, the target slot id
 * and a move callback. ShowPopup stores the kind and the callback, so later UpdatePopupData calls
 * and the arrow handlers reuse them.
 */
using System;
using UnityEngine;

public class GiantAndTowerInfoPopup : PopupUI
{
    [SerializeField] private STPrefabGenerator m_GiantAndTowerInfoItemPrefabGenerator = null;
    [SerializeField] private GameObject m_MoveButtonObject = null;
    [SerializeField] private bool m_IsLeft = false;

    private GiantAndTowerInfoItem m_GiantAndTowerInfoItem = null;
    private bool m_IsGiant;
    private Action<bool> m_OnClickMove;

    protected override void Awake()
    {
        base.Awake();

        // The info item is fetched once here, so SetOnClickSelectButton and UpdatePopupData both
        // depend on Awake having run first.
        m_GiantAndTowerInfoItem = m_GiantAndTowerInfoItemPrefabGenerator.Get<GiantAndTowerInfoItem>();
    }

    public override void Show(params object[] values)
    {
        // With fewer than four arguments the popup is not shown at all, and base.Show is skipped
        // as well.
        if (values == null || values.Length < 4)
        {
            return;
        }

        base.Show(values);

        ShowPopup((bool)values[0], (int)values[1], (int)values[2], (Action<bool>)values[3]);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide();

        CompleteHideAnimation();
    }

    public GiantAndTowerInfoPopup SetOnClickSelectButton(Action<bool, int> onClickSelectButton)
    {
        m_GiantAndTowerInfoItem.SetOnClickSelectButton(onClickSelectButton);
        return this;
    }

    public void UpdatePopupData(int id, int idTargetSlotItem)
    {
        if (this.m_IsGiant)
        {
            m_GiantAndTowerInfoItem.SetGiant(id, idTargetSlotItem, m_OnClickMove);
        }
        else
        {
            m_GiantAndTowerInfoItem.SetTower(id, idTargetSlotItem, m_OnClickMove);
        }
    }

    public void OnClickLeftArrow()
    {
        if (m_OnClickMove != null)
        {
            // The left arrow passes true and the right arrow passes false, so the callback reads
            // true as a move to the left.
            m_OnClickMove(true);
        }
    }

    public void OnClickRightArrow()
    {
        if (m_OnClickMove != null)
        {
            m_OnClickMove(false);
        }
    }

    public void OnClickHideButton()
    {
        Hide();
    }

    private void ShowPopup(bool isGiant, int id, int idTargetSlotItem, Action<bool> onClickMove)
    {
        this.m_IsGiant = isGiant;
        this.m_OnClickMove = onClickMove;

        // The move buttons appear only when a callback was given, so the arrows are hidden
        // whenever there is no callback to invoke.
        m_MoveButtonObject.SetActive(m_OnClickMove != null);
        UpdatePopupData(id, idTargetSlotItem);
        m_GiantAndTowerInfoItem.SetSelectedButton(m_IsLeft);
    }
}
