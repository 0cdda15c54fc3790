/*
 * Stages up to three character portraits keyed by stand position (Center, Left, Right), holding
 * one item per position and drawing items from a stack pool. The first character shown into an
 * empty dialog goes to Center even if a side was asked for. Asking for a side while a character is
 * present hides whatever is on the opposite side and moves the Center character (or else the
 * same-side one) there, then places the new one. Speech calls show text on the item at one
 * position and clear the others. Hidden items leave the dictionary and return to the pool; when a
 * HideCharacter call empties it, the whole dialog hides.
 */
using UnityEngine;
using System.Collections;
 using System.Collections.Generic;
 using STDOTweenExtensions;
 using DG.Tweening;

public class UITutorialEventCharacterDialogItem : UITutorialEventItem
{
    #region Field
    [SerializeField]
    private UITutorialEventCharacterItem m_EventCharacterItemPrefab;

    [SerializeField]
    private RectTransform m_EventCharacterItemParent;
     
    /// <summary>
    /// One item per position. ShowCharacterItem uses Add, so a slot must be emptied or re-keyed
    /// first or Add throws.
    /// </summary>
    private Dictionary<UITutorialEventCharacterItem.StandType, UITutorialEventCharacterItem> m_EventCharacterItems = new Dictionary<UITutorialEventCharacterItem.StandType, UITutorialEventCharacterItem>();

    /// <summary>
    /// Hidden items are deactivated and pushed here; MakeCharacterItem pops before instantiating.
    /// </summary>
    private Stack<UITutorialEventCharacterItem> m_CharacterItemPools = new Stack<UITutorialEventCharacterItem>();
    #endregion // Field

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowItem();
    }

    #region Private Func
    private void ShowItem()
    {
        gameObject.SetActive(true);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HideItem();
    }

    private void HideItem()
    {
        gameObject.SetActive(false);

         HideAllCharacterItem();
    }

    public void ShowCharacter(CHARACTER_TYPE type, int id, string standType)
    {
        // Stand types other than the three handled leave the dialog unchanged.
        switch (UITutorialEventCharacterItemStandType.StringToStandType.ToStandType(standType))
        {
            case UITutorialEventCharacterItem.StandType.Center:
                ShowCenterCharacterItem(type, id);
                break;
            case UITutorialEventCharacterItem.StandType.Left:
                ShowLeftCharacterItem(type, id);
                break;
            case UITutorialEventCharacterItem.StandType.Right:
                ShowRightCharacterItem(type, id);
                break;
        }
    }

    public void HideCharacter(string standType)
    {
        switch (UITutorialEventCharacterItemStandType.StringToStandType.ToStandType(standType))
        {
            case UITutorialEventCharacterItem.StandType.Center:
                // Hiding Center clears every slot, not just Center.
                HideAllCharacterItem();
                break;
            case UITutorialEventCharacterItem.StandType.Left:
                // With true, a Center character is hidden in place of the Left one; the Left one
                // goes only when Center is empty.
                HideCharacterItem(UITutorialEventCharacterItem.StandType.Left, true);
                break;
            case UITutorialEventCharacterItem.StandType.Right:
                HideCharacterItem(UITutorialEventCharacterItem.StandType.Right, true);
                break;
        }   

        // Only this path hides the whole dialog when the last character leaves.
        if(m_EventCharacterItems.Count <= 0)
        {
            Hide();
        }
    }

    public void SetSpeech(string standType, string text)
    {
        UITutorialEventCharacterItem.StandType value = UITutorialEventCharacterItemStandType.StringToStandType.ToStandType(standType);

        // The loop only calls item methods, so the dictionary is not modified while enumerating.
        var iter = m_EventCharacterItems.GetEnumerator();

        while(iter.MoveNext())
        {
            // With Left and Right shown, speech for "Left" sets the Left text and hides the Right
            // text; if no key matches, every text is hidden.
            if(iter.Current.Key == value)
            {
                iter.Current.Value.SetSpeech(text);
            }
            else
            {
                iter.Current.Value.HideText();
            }
        }
    }

    public void HideSpeech()
    {
        var iter = m_EventCharacterItems.GetEnumerator();

        while(iter.MoveNext())
        {
            iter.Current.Value.HideText();
        }
    }

    public void SetSpeechPosition(string standType, UITutorialEventCharacterItem.SpeechPosition textType)
    {
        UITutorialEventCharacterItem.StandType value = UITutorialEventCharacterItemStandType.StringToStandType.ToStandType(standType);

        UITutorialEventCharacterItem item = null;
        // A position with no character is ignored.
        if (!m_EventCharacterItems.TryGetValue(value, out item))
            return;

        item.SetSpeechPosition(textType);
    }

    /// <summary>
    /// Takes the enum directly, while the other speech calls parse a string.
    /// </summary>
    public void SetSpeechType(UITutorialEventCharacterItem.StandType standType, int index)
    {
        UITutorialEventCharacterItem item = null;
        if (!m_EventCharacterItems.TryGetValue(standType, out item))
            return;

        item.SetSpeechType(index);
    }
    #endregion // Private Func

    #region Character Item
    #region Show
    private void ShowCenterCharacterItem(CHARACTER_TYPE type, int id)
    {
        // With two or more characters, both side slots are cleared before the new Center item is
        // added.
        if (m_EventCharacterItems.Count > 1)
        {
            HideCharacterItem(UITutorialEventCharacterItem.StandType.Left);
            HideCharacterItem(UITutorialEventCharacterItem.StandType.Right);
            ShowCharacterItem(UITutorialEventCharacterItem.StandType.Center, type, id);
            return;
        }

        // With one character, Center is replaced only when it doesn't already hold the same
        // character; a side character stays.
        if(m_EventCharacterItems.Count > 0)
        {
            //Left나 Right인 경우, 캐릭터 이동연출로 인해서 메시지 텍스트를 지움으로 인해 덮어써지는 경우를 방지하기 위해 추가
            if (!IsExistCharater(UITutorialEventCharacterItem.StandType.Center, type, id, false))
            {
                HideCharacterItem(UITutorialEventCharacterItem.StandType.Center);        
                ShowCharacterItem(UITutorialEventCharacterItem.StandType.Center, type, id);
            }                
        }
        else
        {
            ShowCharacterItem(UITutorialEventCharacterItem.StandType.Center, type, id);
        }     
    }

    private void ShowLeftCharacterItem(CHARACTER_TYPE type, int id)
    {
        // Because Center is included, a character already at Center blocks the request. A
        // different Center character makes this false without checking the Left slot.
        if (IsExistCharater(UITutorialEventCharacterItem.StandType.Left, type, id, true))
            return;

        if(m_EventCharacterItems.Count > 0)
        {
            // Frees the Left slot before Add: Right is hidden and the Center (or Left) item moves
            // to Right. Example: A at Center, then B at Left gives A at Right and B at Left.
            AvoidCharacterItem(UITutorialEventCharacterItem.StandType.Left);
            ShowCharacterItem(UITutorialEventCharacterItem.StandType.Left, type, id);
        }
        else
        {
            // An empty dialog puts the character at Center.
            ShowCenterCharacterItem(type, id);
        }
    }

    private void ShowRightCharacterItem(CHARACTER_TYPE type, int id)
    {
        if (IsExistCharater(UITutorialEventCharacterItem.StandType.Right, type, id, true))
            return;

        if (m_EventCharacterItems.Count > 0)
        {
            AvoidCharacterItem(UITutorialEventCharacterItem.StandType.Right);
            ShowCharacterItem(UITutorialEventCharacterItem.StandType.Right, type, id);
        }
        else
        {
            ShowCenterCharacterItem(type, id);
        }
    }

    private bool IsExistCharater(UITutorialEventCharacterItem.StandType standType, CHARACTER_TYPE type, int id, bool isIncludeCenter)
    {

        UITutorialEventCharacterItem item = null;

        if(isIncludeCenter)
        {
            // When Center exists, only its comparison counts; the requested slot is not checked.
            if (m_EventCharacterItems.TryGetValue(UITutorialEventCharacterItem.StandType.Center, out item))
                return item.IsEqual(type, id);
        }

        return m_EventCharacterItems.TryGetValue(standType, out item) && item.IsEqual(type, id);
    }

    private void ShowCharacterItem(UITutorialEventCharacterItem.StandType standType, CHARACTER_TYPE type, int id)
    {
        // HideText clears any speech a reused pooled item still shows.
        UITutorialEventCharacterItem item = MakeCharacterItem();
        item.SetStand(standType);
        item.SetCharacter(type, id);
        item.HideText();
        m_EventCharacterItems.Add(standType, item);
    }
    #endregion // Show

    #region Hide
    private void HideAllCharacterItem()
    {
        HideCharacterItem(UITutorialEventCharacterItem.StandType.Center);
        HideCharacterItem(UITutorialEventCharacterItem.StandType.Left);
        HideCharacterItem(UITutorialEventCharacterItem.StandType.Right);
    }

    private void HideCharacterItem(UITutorialEventCharacterItem.StandType standType, bool isIncludeCenter = false)
    {
        UITutorialEventCharacterItem item = null;

        // standType is switched to Center so the Center key, not the requested one, is removed
        // below.
        if(isIncludeCenter)
        {
            if(m_EventCharacterItems.TryGetValue(UITutorialEventCharacterItem.StandType.Center, out item))
            {
                item.PlayHide();
                standType = UITutorialEventCharacterItem.StandType.Center;
            }            
        }
        else
        {
            if (m_EventCharacterItems.TryGetValue(standType, out item))
            {
                item.PlayHide();
            }
        }

        // Falls back to the requested slot only when Center is empty.
        if (item == null && isIncludeCenter && m_EventCharacterItems.TryGetValue(standType, out item))
        {
            item.PlayHide();
        }

        // item is set only if a slot held one; removal uses the possibly reassigned key.
        if (item != null)
        {
            m_EventCharacterItems.Remove(standType);

            RemoveCharacterItem(item);
        }
    }

    private void AvoidCharacterItem(UITutorialEventCharacterItem.StandType standType)
    {
        switch(standType)
        {
            case UITutorialEventCharacterItem.StandType.Left:
                HideCharacterItem(UITutorialEventCharacterItem.StandType.Right);
                // Right is cleared first so the re-keying in MoveCharacterItem can Add at Right
                // without a duplicate key.
                MoveCharacterItem(UITutorialEventCharacterItem.StandType.Left, UITutorialEventCharacterItem.StandType.Right, true);
                break;
            case UITutorialEventCharacterItem.StandType.Right:
                HideCharacterItem(UITutorialEventCharacterItem.StandType.Left);
                MoveCharacterItem(UITutorialEventCharacterItem.StandType.Right, UITutorialEventCharacterItem.StandType.Left, true);
                break;
        }
    }

    private void MoveCharacterItem(UITutorialEventCharacterItem.StandType standType, UITutorialEventCharacterItem.StandType goal, bool isIncludeCenter)
    {
        UITutorialEventCharacterItem item = null;

        if(isIncludeCenter)
        {
            if(m_EventCharacterItems.TryGetValue(UITutorialEventCharacterItem.StandType.Center, out item))
            {
                item.PlayMoveTo(goal);
                // Re-keys the Center entry to goal below.
                standType = UITutorialEventCharacterItem.StandType.Center;
            }
        }
        else
        {
            if (m_EventCharacterItems.TryGetValue(standType, out item))
            {
                item.PlayMoveTo(goal);
            }
        }

        if (item == null && isIncludeCenter && m_EventCharacterItems.TryGetValue(standType, out item))
        {
            item.PlayMoveTo(goal);
        }

        // Skips re-keying when the item is already at goal; otherwise Remove runs before Add, and
        // goal must be empty.
        if (item != null && standType != goal)
        {
            m_EventCharacterItems.Remove(standType);
            m_EventCharacterItems.Add(goal, item);
        }
    }
    #endregion // Hide

    #region Item
    private UITutorialEventCharacterItem MakeCharacterItem()
    {
        UITutorialEventCharacterItem item = null;

        if (m_CharacterItemPools.Count > 0)
        {
            // Pooled items are reused first; Instantiate only happens when the pool is empty.
            item = m_CharacterItemPools.Pop();
        }
        else
        {
            item = Giant.Util.MakeItem(m_EventCharacterItemPrefab, m_EventCharacterItemParent);
        }

        if(item != null)
        {
            // Pooled items were deactivated by RemoveCharacterItem, so they are switched back on
            // here.
            item.gameObject.SetActive(true);
        }

        return item;
    }

    private void RemoveCharacterItem(UITutorialEventCharacterItem item)
    {
        // A null item is ignored and never enters the pool.
        if (item == null)
            return;

        item.gameObject.SetActive(false);

        m_CharacterItemPools.Push(item);
    }
    #endregion // Item
    #endregion // Character Item

    #region UI Event
    public void OnClickCharacterDialog()
    {
        // Clicking anywhere on the dialog advances the tutorial.
        CallNextAction();
    }
    #endregion // UI Event
}
