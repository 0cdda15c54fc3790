/*
 * Creates, reuses and drives the tutorial's UI items: character dialogs, 3D character dialogs,
 * narration, focus highlights, answer popups, unlock popups and timed delays. Each prefab maps to
 * one instance in m_AllItem. MakeItem creates that instance on demand, and GetItem returns it only
 * while it is shown. Every new item gets CallNextAction as its continuation, so a finished item
 * runs the m_NextAction set through SetNextAction. While a focus item is up, the class hooks
 * STGraphicManager's click and drag delegates to restrict input, and the hide paths unhook them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Giant;
using STDOTweenExtensions;
using STExtensions;
using UnityEngine;

public class UITutorialEventItemManager : MonoBehaviour
{
	/// <summary>
	/// Default horizontal direction for the answer popup, kept as a string and handed on unparsed;
	/// the short ShowAnswerPopup overload passes the same value as a literal.
	/// </summary>
	private const string DefaultAnswerPopupDirectionX = "0.95";

	private const string DefaultAnswerPopupDirectionY = "0.15";

	/// <summary>
	/// Each prefab field is also the dictionary key for its single live instance.
	/// </summary>
	[SerializeField]
	private UITutorialEventCharacterDialogItem m_CharacterDialogItemPrefab;

	[SerializeField]
	private UITutorialEventDialogItem m_DialogItemPrefab;

	[SerializeField]
	private UITutorialEventFocusItem m_FocusItemPrefab;

	[SerializeField]
	private UITutorialEventUnlockContentsItem m_UnlockContentItemPrefab;

	[SerializeField]
	private UITutorialEventAnswerPopupItem m_AnswerPopupItemPrefab;

	[SerializeField]
	private UITutorialEventNarrationItem m_NarrationItemPrefab;

	[SerializeField]
	private UITutorialEvent3DCharacterDialogItem m_3DCharacterDialogItemPrefab;

	/// <summary>
	/// Parent for items made with isFront true, which is every item except narration.
	/// </summary>
	[SerializeField]
	private RectTransform m_FrontRectTransform;

	/// <summary>
	/// Parent for the narration item, which is created with isFront false.
	/// </summary>
	[SerializeField]
	private RectTransform m_BackRectTransform;

	private RectTransform trs;

	/// <summary>
	/// Continuation run by CallNextAction; items and delays call it when they finish.
	/// </summary>
	private Action m_NextAction;

	private TextAlignment m_CurrentTextAlign = TextAlignment.Center;

	/// <summary>
	/// Anchor handed to the narration show calls that take one; only SetTextAnchor and
	/// SetDefaultTextAnchor change it.
	/// </summary>
	private TextAnchor m_TextAnchor = TextAnchor.MiddleCenter;

	/// <summary>
	/// Button highlighted by reference; the marker overload resets it to null, so the click filters
	/// then match by marker alone.
	/// </summary>
	private STButton m_FocusedButton;

	/// <summary>
	/// Maps each prefab to its instance. Nothing here removes entries, so a hidden instance is
	/// reused the next time its prefab is requested.
	/// </summary>
	private Dictionary<UITutorialEventItem, UITutorialEventItem> m_AllItem = new Dictionary<UITutorialEventItem, UITutorialEventItem>();

	/// <summary>
	/// True when no registered instance reports isShow, which includes the case of an empty
	/// dictionary.
	/// </summary>
	public bool isClear
	{
		get
		{
			Dictionary<UITutorialEventItem, UITutorialEventItem>.Enumerator enumerator = m_AllItem.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.isShow)
				{
					return false;
				}
			}
			return true;
		}
	}

	public void SetDefaultTextAnchor()
	{
		m_TextAnchor = TextAnchor.MiddleCenter;
	}

	public void SetTextAnchor(TextAnchor anchor)
	{
		m_TextAnchor = anchor;
	}

	/// <summary>
	/// Combines the new action with the existing one through AppendOrClear instead of assigning it
	/// directly.
	/// </summary>
	public void SetNextAction(Action nextAction)
	{
		m_NextAction = m_NextAction.AppendOrClear(nextAction);
	}

	/// <summary>
	/// Pushes the panel only when it is not already current, then continues. With no PanelManager
	/// it returns without running the next action.
	/// </summary>
	public void ShowPanel(PanelType panelType)
	{
		if (PanelManager.inst == null)
		{
			return;
		}
		if (PanelManager.inst.currentPanelData == null || PanelManager.inst.currentPanelData.type != panelType)
		{
			PanelManager.inst.PushPanel(panelType);
		}
		CallNextAction();
	}

	/// <summary>
	/// Returns null when already clear; otherwise returns a coroutine that finishes on the first
	/// frame where isClear holds.
	/// </summary>
	public YieldInstruction WaitForClear()
	{
		if (isClear)
		{
			return null;
		}
		return StartCoroutine(CoWaitForClear());
	}

	/// <summary>
	/// Blocks input for this object and converts milliseconds to seconds, e.g. 1500 gives 1.5f;
	/// EndDelayItem lifts the block and continues.
	/// </summary>
	public void ShowDealyItem(int milliSecond)
	{
		InputBlocker.inst.SetBlock(base.gameObject);
		m_FrontRectTransform.DOInvoke(EndDelayItem, (float)milliSecond * 0.001f);
	}

	public void NextSkip()
	{
		UITutorialEventManager.instance.Skip();
	}

	/// <summary>
	/// Shows the shared character dialog item, creating it first if no shown instance exists, then
	/// sets the speech for the given stand.
	/// </summary>
	public void ShowCharacterDialogItem(string standType, string text)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		uITutorialEventCharacterDialogItem.Show();
		uITutorialEventCharacterDialogItem.SetSpeech(standType, text);
	}

	public void ShowCharacterDialogCharacter(int type, int id, string standType)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		uITutorialEventCharacterDialogItem.ShowCharacter((CHARACTER_TYPE)type, id, standType);
	}

	public void HideCharacterDialogCharacter(string standType)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		uITutorialEventCharacterDialogItem.HideCharacter(standType);
	}

	public void SetCharacterDialogSpeech(string standType, string text)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		uITutorialEventCharacterDialogItem.SetSpeech(standType, text);
	}

	/// <summary>
	/// If no character dialog is shown, nothing can finish and call the continuation, so the event
	/// manager is asked to check whether to skip ahead.
	/// </summary>
	public void HideCharacterDialogSpeech()
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			UITutorialEventManager.instance.CheckSkipNextAction();
		}
		else
		{
			uITutorialEventCharacterDialogItem.HideSpeech();
		}
	}

	public void Set3DCharacterDialogCharacter(int type, int id)
	{
		UITutorialEvent3DCharacterDialogItem uITutorialEvent3DCharacterDialogItem = GetItem(m_3DCharacterDialogItemPrefab);
		if (uITutorialEvent3DCharacterDialogItem == null)
		{
			uITutorialEvent3DCharacterDialogItem = MakeItem(m_3DCharacterDialogItemPrefab);
		}
		uITutorialEvent3DCharacterDialogItem.SetCharacter((CHARACTER_TYPE)type, id);
	}

	/// <summary>
	/// Unlike the setters, this never creates the item and does nothing when none is shown.
	/// </summary>
	public void Hide3DCharacterDialogCharacter()
	{
		UITutorialEvent3DCharacterDialogItem uITutorialEvent3DCharacterDialogItem = GetItem(m_3DCharacterDialogItemPrefab);
		if (!(uITutorialEvent3DCharacterDialogItem == null))
		{
			uITutorialEvent3DCharacterDialogItem.Hide();
		}
	}

	public void Set3DCharacterDialogSpeech(string text)
	{
		UITutorialEvent3DCharacterDialogItem uITutorialEvent3DCharacterDialogItem = GetItem(m_3DCharacterDialogItemPrefab);
		if (uITutorialEvent3DCharacterDialogItem == null)
		{
			uITutorialEvent3DCharacterDialogItem = MakeItem(m_3DCharacterDialogItemPrefab);
		}
		uITutorialEvent3DCharacterDialogItem.SetDialog(text);
	}

	/// <summary>
	/// Narration is created on the back layer so front items such as focus highlights draw over it.
	/// </summary>
	public void ShowNrrationPopupImage(string imgPath, string text)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.ShowPopupImage(imgPath, text, m_TextAnchor);
	}

	public void HideNarrationPopupImage()
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			UITutorialEventManager.instance.CheckSkipNextAction();
		}
		else
		{
			uITutorialEventNarrationItem.HidePopupImage();
		}
	}

	public void ShowNarrationBGImage(string text, bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.Show(text, isShowAnimation, m_TextAnchor);
	}

	public void ShowNarrationBGImage(bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.Show(isShowAnimation);
	}

	/// <summary>
	/// Hiding the narration background also drops the focus input hooks. If the delegates were
	/// never added, the removals have no effect.
	/// </summary>
	public void HideNarrationBGImage(bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			UITutorialEventManager.instance.CheckSkipNextAction();
			return;
		}
		uITutorialEventNarrationItem.Hide(isShowAnimation);
		STGraphicManager.inst.clickButtonDelegate -= OnClickSTButton;
		STGraphicManager.inst.willClickButtonDelegate -= OnWillClickSTButton;
		STGraphicManager.inst.willDragScrollRectDelegate -= OnWillDragSTScrollRect;
	}

	public void SetNarrationSpeech(string text, TextAnchor anchor)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.SetSpeech(text, anchor);
	}

	public void SetCharacterDialogSpeechPosition(string standType, int position)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		// The int is cast straight to the SpeechPosition enum with no range check.
		uITutorialEventCharacterDialogItem.SetSpeechPosition(standType, (UITutorialEventCharacterItem.SpeechPosition)position);
	}

	public void SetCharacterDialogSpeechType(int standType, int index)
	{
		UITutorialEventCharacterDialogItem uITutorialEventCharacterDialogItem = GetItem(m_CharacterDialogItemPrefab);
		if (uITutorialEventCharacterDialogItem == null)
		{
			uITutorialEventCharacterDialogItem = MakeItem(m_CharacterDialogItemPrefab);
		}
		uITutorialEventCharacterDialogItem.SetSpeechType((UITutorialEventCharacterItem.StandType)standType, index);
	}

	/// <summary>
	/// Calls Show on either the shown instance or a new one from MakeItem. If the instance exists
	/// but is hidden, MakeItem reuses it.
	/// </summary>
	public void ShowDialogItem(int type, int id, string message)
	{
		UITutorialEventDialogItem uITutorialEventDialogItem = GetItem(m_DialogItemPrefab);
		if (uITutorialEventDialogItem == null)
		{
			MakeItem(m_DialogItemPrefab).Show(type, id, message);
		}
		else
		{
			uITutorialEventDialogItem.Show(type, id, message);
		}
	}

	public void HideDialogItem()
	{
		UITutorialEventDialogItem uITutorialEventDialogItem = GetItem(m_DialogItemPrefab);
		if (!(uITutorialEventDialogItem == null))
		{
			uITutorialEventDialogItem.Hide();
		}
	}

	/// <summary>
	/// Focuses whatever button STGraphicManager finds for the marker. If none exists, the tutorial
	/// continues at once instead of waiting for a click.
	/// </summary>
	public void ShowFocusItem(int marker, string text = null, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		if (STGraphicManager.inst.GetSTButton(marker) == null)
		{
			CallNextAction();
			return;
		}
		if (text != null)
		{
			MakeItem(m_FocusItemPrefab).Show(marker, text, anchor);
		}
		else
		{
			MakeItem(m_FocusItemPrefab).Show(marker);
		}
		// MakeItem returns the same instance each time. If its marker differs from the one
		// requested, the focus did not take: its continuation is cleared, it is hidden, and the
		// manager continues directly.
		if (MakeItem(m_FocusItemPrefab).marker != marker)
		{
			MakeItem(m_FocusItemPrefab).SetNextAction(null);
			HideFocusItem();
			CallNextAction();
			return;
		}
		m_FocusedButton = null;
		// Removing before adding keeps at most one subscription of each handler when focus is
		// shown repeatedly.
		STGraphicManager.inst.clickButtonDelegate -= OnClickSTButton;
		STGraphicManager.inst.willClickButtonDelegate -= OnWillClickSTButton;
		STGraphicManager.inst.willDragScrollRectDelegate -= OnWillDragSTScrollRect;
		STGraphicManager.inst.clickButtonDelegate += OnClickSTButton;
		STGraphicManager.inst.willClickButtonDelegate += OnWillClickSTButton;
		STGraphicManager.inst.willDragScrollRectDelegate += OnWillDragSTScrollRect;
	}

	/// <summary>
	/// Focuses a specific button instance; a null button continues immediately, as a missing marker
	/// does.
	/// </summary>
	public void ShowFocusItem(STButton button, string text = null, TextAnchor anchor = TextAnchor.UpperLeft)
	{
		if (button == null)
		{
			CallNextAction();
			return;
		}
		m_FocusedButton = button;
		if (text != null)
		{
			MakeItem(m_FocusItemPrefab).Show(button, text, anchor);
		}
		else
		{
			MakeItem(m_FocusItemPrefab).Show(button);
		}
		STGraphicManager.inst.clickButtonDelegate -= OnClickSTButton;
		STGraphicManager.inst.willClickButtonDelegate -= OnWillClickSTButton;
		STGraphicManager.inst.willDragScrollRectDelegate -= OnWillDragSTScrollRect;
		STGraphicManager.inst.clickButtonDelegate += OnClickSTButton;
		STGraphicManager.inst.willClickButtonDelegate += OnWillClickSTButton;
		STGraphicManager.inst.willDragScrollRectDelegate += OnWillDragSTScrollRect;
	}

	/// <summary>
	/// Unhooks input only when a shown focus item was actually hidden.
	/// </summary>
	public void HideFocusItem()
	{
		UITutorialEventFocusItem uITutorialEventFocusItem = GetItem(m_FocusItemPrefab);
		if (!(uITutorialEventFocusItem == null))
		{
			uITutorialEventFocusItem.Hide();
			STGraphicManager.inst.clickButtonDelegate -= OnClickSTButton;
			STGraphicManager.inst.willClickButtonDelegate -= OnWillClickSTButton;
			STGraphicManager.inst.willDragScrollRectDelegate -= OnWillDragSTScrollRect;
		}
	}

	/// <summary>
	/// False when no focus item is shown, even if a hidden instance still holds that marker.
	/// </summary>
	public bool IsFocusItem(int marker)
	{
		UITutorialEventFocusItem uITutorialEventFocusItem = GetItem(m_FocusItemPrefab);
		if (uITutorialEventFocusItem == null)
		{
			return false;
		}
		return uITutorialEventFocusItem.marker == marker;
	}

	public void ShowUnlockContentsPopup(string title, string text, string spriteName)
	{
		MakeItem(m_UnlockContentItemPrefab).Show(title, text, spriteName);
	}

	/// <summary>
	/// Uses the default popup direction; every argument in value becomes an answer.
	/// </summary>
	public void ShowAnswerPopup(Action<int> clickAction, params string[] value)
	{
		ShowAnswerPopup(clickAction, "0.95", "0.15", value);
	}

	/// <summary>
	/// The first two strings are the x and y directions, and the rest are answers. For example,
	/// ("0.5","0.2","Yes","No") gives x "0.5", y "0.2" and answers ["Yes","No"]. With fewer than
	/// two strings, indexing throws.
	/// </summary>
	public void ShowAnswerPopupPosition(Action<int> clickAction, params string[] value)
	{
		string xDirection = value[0];
		string yDirection = value[1];
		string[] array = new string[value.Length - 2];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = value[i + 2];
		}
		ShowAnswerPopup(clickAction, xDirection, yDirection, array);
	}

	private void ShowAnswerPopup(Action<int> clickAction, string xDirection, string yDirection, params string[] value)
	{
		MakeItem(m_AnswerPopupItemPrefab).Show(clickAction, xDirection, yDirection, value);
	}

	/// <summary>
	/// Deactivates the GameObject directly instead of calling a Hide method on the item.
	/// </summary>
	public void HideAnswerPopup()
	{
		UITutorialEventAnswerPopupItem uITutorialEventAnswerPopupItem = GetItem(m_AnswerPopupItemPrefab);
		if (uITutorialEventAnswerPopupItem == null)
		{
			UITutorialEventManager.instance.CheckSkipNextAction();
		}
		else
		{
			uITutorialEventAnswerPopupItem.gameObject.SetActive(value: false);
		}
	}

	public void ShowNarration(string imgPath, string contentString, bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.ShowMainImage(imgPath, contentString, m_TextAnchor, isShowAnimation);
	}

	public void ShowNarration(string imgPath, bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			uITutorialEventNarrationItem = MakeItem(m_NarrationItemPrefab, isFront: false);
		}
		uITutorialEventNarrationItem.ShowMainImage(imgPath, isShowAnimation);
	}

	public void HideNarration(bool isShowAnimation)
	{
		UITutorialEventNarrationItem uITutorialEventNarrationItem = GetItem(m_NarrationItemPrefab);
		if (uITutorialEventNarrationItem == null)
		{
			UITutorialEventManager.instance.CheckSkipNextAction();
		}
		else
		{
			uITutorialEventNarrationItem.HideMainImage(isShowAnimation);
		}
	}

	/// <summary>
	/// Polls isClear once per frame.
	/// </summary>
	private IEnumerator CoWaitForClear()
	{
		while (!isClear)
		{
			yield return null;
		}
	}

	private void CallNextAction()
	{
		if (m_NextAction != null)
		{
			m_NextAction();
		}
	}

	private ItemType MakeItem<ItemType>(ItemType prefab) where ItemType : UITutorialEventItem
	{
		return MakeItem(prefab, isFront: true);
	}

	/// <summary>
	/// An existing instance is moved to the last sibling, which draws it on top, and returned as
	/// is, so isFront only matters on first creation. A new instance is parented, registered under
	/// its prefab and wired to CallNextAction.
	/// </summary>
	private ItemType MakeItem<ItemType>(ItemType prefab, bool isFront) where ItemType : UITutorialEventItem
	{
		if (m_AllItem.ContainsKey(prefab))
		{
			m_AllItem[prefab].rectTransform.SetAsLastSibling();
			return m_AllItem[prefab] as ItemType;
		}
		ItemType val = null;
		val = Util.MakeItem(prefab, isFront ? m_FrontRectTransform : m_BackRectTransform);
		m_AllItem[prefab] = val;
		val.SetNextAction(CallNextAction);
		return val;
	}

	/// <summary>
	/// Returns the instance only while it is shown. As a side effect, it also moves the instance to
	/// the last sibling.
	/// </summary>
	private ItemType GetItem<ItemType>(ItemType prefab) where ItemType : UITutorialEventItem
	{
		if (m_AllItem.ContainsKey(prefab) && m_AllItem[prefab].isShow)
		{
			m_AllItem[prefab].rectTransform.SetAsLastSibling();
			return m_AllItem[prefab] as ItemType;
		}
		return null;
	}

	/// <summary>
	/// Runs after the DOInvoke delay: it releases the input block set by ShowDealyItem, then
	/// continues.
	/// </summary>
	private void EndDelayItem()
	{
		InputBlocker.inst.ResetBlock(base.gameObject);
		CallNextAction();
	}

	/// <summary>
	/// Returning true lets the click through. All clicks pass when no focus is shown or either
	/// super overlay popup is open; otherwise only the marked or referenced focused button passes.
	/// </summary>
	private bool OnWillClickSTButton(STButton button)
	{
		UITutorialEventFocusItem item = GetItem(m_FocusItemPrefab);
		if (item == null || SuperOverlayPopupManager.Inst.IsShowPopupByAliasName("superoverlaypopup") || SuperOverlayPopupManager.Inst.IsShowPopupByAliasName("superoverlaynetworkpopup") || (item.isShow && button.IsEqualsMarker(item.marker)))
		{
			return true;
		}
		if (button == m_FocusedButton)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A click on the focused target, matched by marker or by reference, hides the focus item,
	/// which also removes these hooks.
	/// </summary>
	private void OnClickSTButton(STButton button)
	{
		UITutorialEventFocusItem item = GetItem(m_FocusItemPrefab);
		if (item != null && item.isShow && button.IsEqualsMarker(item.marker))
		{
			HideFocusItem();
		}
		if (item != null && item.isShow && button == m_FocusedButton)
		{
			HideFocusItem();
		}
	}

	/// <summary>
	/// Scroll dragging is allowed only while no focus item is shown.
	/// </summary>
	private bool OnWillDragSTScrollRect()
	{
		return GetItem(m_FocusItemPrefab) == null;
	}
}
