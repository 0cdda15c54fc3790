/*
 * Shows a tutorial dialog panel with a character's name, the dialog text and a 3D detail view of
 * that character. SetCharacter turns a character type and table id into a display name and a
 * shared character id through Datatable, and it activates the panel. A pair that is already shown
 * is skipped. Show and Hide add to the base item's behaviour by switching the object on or off.
 * Hide also releases the detail view and resets the stored pair, so the next SetCharacter reloads.
 * Clicking the dialog passes control on through CallNextAction.
 */
using UnityEngine;
using STDOTweenExtensions;
using System;

public class UITutorialEvent3DCharacterDialogItem : UITutorialEventItem
{
    #region Field
    [SerializeField]
    private STText m_CharNameText;

    [SerializeField]
    private STText m_DialogText;

    [SerializeField]
    private CharacterDetailViewItem m_CharacterDetailViewItem;

    /// <summary>
    /// m_ID and m_Type hold the pair currently displayed. IsEqual compares against them, and
    /// HideItem resets them to ENDINDEX and 0.
    /// </summary>
    private int m_ID;
    private CHARACTER_TYPE m_Type;
    /// <summary>
    /// Captured once in Awake as the detail view's starting local position.
    /// </summary>
    private Vector3 m_OriginalCharacterDetailViewPosition;
    #endregion // Field

    private void Awake()
    {
        m_OriginalCharacterDetailViewPosition = m_CharacterDetailViewItem.transform.localPosition;
    }

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowItem();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        HideItem();
    }

    public bool IsEqual(CHARACTER_TYPE type, int id)
    {
        return m_Type == type && m_ID == id;
    }

    public void OnClickDialog()
    {
        CallNextAction();
    }

    public void SetCharacter(CHARACTER_TYPE type, int id)
    {
        // A repeated pair returns early, so the name and the detail view are not reloaded. A type
        // that matches no case below still records the pair and activates the panel.
        if (IsEqual(type, id))
            return;

        m_Type = type;
        m_ID = id;

        switch (type)
        {
            case CHARACTER_TYPE.MONSTER:
                SetMonsterCharacter(id);
                break;
            case CHARACTER_TYPE.HERO:
                SetHeroCharacter(id);
                break;
            case CHARACTER_TYPE.GIANT:
                SetGiantCharacter(id);
                break;
            case CHARACTER_TYPE.NPC:
                SetNPCCharacter(id);
                break;
        }

        // The panel is activated here as well as in Show, so setting a character alone makes it
        // visible.
        gameObject.SetActive(true);
    }

    public void SetDialog(string text)
    {
        m_DialogText.text = text;
    }

    #region Private Func
    private void ShowItem()
    {
        gameObject.SetActive(true);
    }

    private void HideItem()
    {
        gameObject.SetActive(false);
        m_CharacterDetailViewItem.HideAndRelease();

        // Resetting to ENDINDEX with id 0 keeps a later SetCharacter for a real character from
        // being skipped as a repeat.
        m_Type = CHARACTER_TYPE.ENDINDEX;
        m_ID = 0;
    }

    /// <summary>
    /// Each Set*Character method works the same way: it writes the name from the table, maps the id
    /// to a character id, and shows the detail view for that character with the flag set to true.
    /// </summary>
    private void SetMonsterCharacter(int idMonster)
    {
        m_CharNameText.text = Datatable.Inst.GetMonsterName(idMonster);

        int idChar = Datatable.Inst.GetMonsterIDChar(idMonster);

        m_CharacterDetailViewItem.Show(idChar, true);
    }

    private void SetHeroCharacter(int idHero)
    {
        m_CharNameText.text = Datatable.Inst.GetHeroName(idHero);

        int idChar = Datatable.Inst.GetHeroIDChar(idHero);

        m_CharacterDetailViewItem.Show(idChar, true);
    }

    private void SetGiantCharacter(int idGiant)
    {
        m_CharNameText.text = Datatable.Inst.GetGiantName(idGiant);

        int idChar = Datatable.Inst.GetGiantIDChar(idGiant);

        m_CharacterDetailViewItem.Show(idChar, true);
    }

    private void SetNPCCharacter(int idNPC)
    {
        m_CharNameText.text = Datatable.Inst.GetNPCName(idNPC);

        int idChar = Datatable.Inst.GetNPCIDChar(idNPC);

        m_CharacterDetailViewItem.Show(idChar, true);
    }

    private void SetCharPosition(int idChar)
    {
        Vector2 dialogOffset = Datatable.Inst.GetDialogOffset(idChar);

        m_CharacterDetailViewItem.transform.localPosition.Set((m_OriginalCharacterDetailViewPosition.x + dialogOffset.x), (m_OriginalCharacterDetailViewPosition.y + dialogOffset.y), m_OriginalCharacterDetailViewPosition.z);
    }
    #endregion // Private Func
}
