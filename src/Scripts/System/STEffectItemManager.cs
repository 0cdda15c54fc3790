/*
 * Tracks live STEffectItem components and dispatches their completion in two phases. LateUpdate
 * asks every registered item for its state through CheckCompleteItem and queues the Complete and
 * LoopComplete ones. The next frame's Update then calls OnCompleteByManager on each queued item
 * and empties the queues. The manager also keeps the sets behind isPauseEventAction and forwards
 * the input-blocking flags of effect items and UITweenEffects to InputBlocker. Items reach it only
 * through the Register and Unregister calls, and Play and Pause act on registered items by alias.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class STEffectItemManager : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; null until one has run.
    /// </summary>
    private static STEffectItemManager m_Inst;
    public static STEffectItemManager inst { get { return m_Inst; } }

    private HashSet<STEffectItem> m_EffectItems = new HashSet<STEffectItem>();
    private HashSet<STEffectItem> m_PauseEventActionEffectItems = new HashSet<STEffectItem>();
    /// <summary>
    /// Filled during LateUpdate and drained in Update, so completion callbacks run outside the
    /// enumeration of m_EffectItems, which would throw if the set changed while being enumerated.
    /// </summary>
    private List<STEffectItem> m_WillCompleteEffectItemList = new List<STEffectItem>();
    private List<STEffectItem> m_WillLoopCompleteEffectItemList = new List<STEffectItem>();
    private HashSet<UITweenEffect> m_PauseEventActionUITweenEffects = new HashSet<UITweenEffect>();

    /// <summary>
    /// True while at least one registered effect item or UI tween effect is flagged to pause event
    /// actions.
    /// </summary>
    public bool isPauseEventAction { get { return m_PauseEventActionEffectItems.Count > 0 || m_PauseEventActionUITweenEffects.Count > 0; } }

    private void Awake()
    {
        m_Inst = this;
    }

    private void Update()
    {
        UpdateWillCompleteEffectItems(m_WillCompleteEffectItemList, STEffectItem.State.Complete);
        UpdateWillCompleteEffectItems(m_WillLoopCompleteEffectItemList, STEffectItem.State.LoopComplete);
    }

    private void LateUpdate()
    {
        UpdateEffectItems();
    }

    public void Play(string alias)
    {
        if (string.IsNullOrEmpty(alias)) { return; }
        var iter = m_EffectItems.GetEnumerator();
        while (iter.MoveNext())
        {
            // Only paused items whose alias matches exactly are resumed; Pause below does the same
            // for playing items.
            if (iter.Current.isPause && alias.Equals(iter.Current.alias))
                iter.Current.Play();
        }
    }

    public void Pause(string alias)
    {
        if (string.IsNullOrEmpty(alias)) { return; }
        var iter = m_EffectItems.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.isPause == false && alias.Equals(iter.Current.alias))
                iter.Current.Pause();
        }
    }

    public void RegisterEffectItem(STEffectItem item)
    {
        m_EffectItems.Add(item);
        if (item.isPauseEventAction) { SetIsPauseEventAction(item, true); }
        if (item.isBlockInputEvent) { SetIsBlockInputEvent(item, true); }
    }

    public void UnregisterEffectItem(STEffectItem item)
    {
        m_EffectItems.Remove(item);
        // Both flags are reset whatever the item's current settings, and removing an item that is
        // not in a set does nothing.
        SetIsPauseEventAction(item, false);
        SetIsBlockInputEvent(item, false);
    }

    public void RegisterUITweenEffect(UITweenEffect tweenEffect)
    {
        if (tweenEffect.m_IsPauseEventAction) { m_PauseEventActionUITweenEffects.Add(tweenEffect); }
        if (tweenEffect.m_IsBlockInputEvent) { InputBlocker.inst.SetBlockByUITweenEffect(tweenEffect); }
    }

    public void UnRegisterUITweenEffect(UITweenEffect tweenEffect)
    {
        if (m_PauseEventActionUITweenEffects.Contains(tweenEffect)) { m_PauseEventActionUITweenEffects.Remove(tweenEffect); }
        InputBlocker.inst.ResetBlockByUITweenEffect(tweenEffect);
    }

    public void SetIsPauseEventAction(STEffectItem item, bool isPause)
    {
        if (isPause) { m_PauseEventActionEffectItems.Add(item); }
        else { m_PauseEventActionEffectItems.Remove(item); }
    }

    public void SetIsBlockInputEvent(STEffectItem item, bool isBlock)
    {
        if (isBlock) { InputBlocker.inst.SetBlockByEffectItem(item); }
        else { InputBlocker.inst.ResetBlockByEffectItem(item); }
    }

    private void UpdateWillCompleteEffectItems(List<STEffectItem> itemList, STEffectItem.State state)
    {
        if (itemList.Count <= 0) { return; }
        
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].OnCompleteByManager(state);
        }
        // Clear runs only after all callbacks, so each queued item is reported once per queue.
        itemList.Clear();
    }

    private void UpdateEffectItems()
    {
        if (m_EffectItems.Count <= 0) { return; }
        
        var iter = m_EffectItems.GetEnumerator();
        while (iter.MoveNext())
        {
            switch (iter.Current.CheckCompleteItem())
            {
                case STEffectItem.State.Complete:
                    m_WillCompleteEffectItemList.Add(iter.Current);
                    break;
                case STEffectItem.State.LoopComplete:
                    m_WillLoopCompleteEffectItemList.Add(iter.Current);
                    break;
            }
        }
    }
}
