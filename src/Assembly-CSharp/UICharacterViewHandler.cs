/*
 * Shows a character model with name and level for a sub page, backed by a CharacterDetailViewItem.
 * Of the character types in the enum, only GIANT is handled: its row comes from the giant data
 * table. Any other type, or a giant ID missing from the table, clears the texts and hides the
 * model.
 */
using UnityEngine;
using UnityEngine.UI;

public enum CHARACTER_TYPE
{
    HERO = 0,
    GIANT,
    TOWER,
    MONSTER,
    BOSS,
    SUMMON,
    GROUP_HERO,
    NPC,
    COSTUME,
    ENDINDEX
}

public class UICharacterViewHandler : UICharacterSubPageHandler
{
    [SerializeField] private CharacterDetailViewItem m_CharacterDetailViewItem = null;

    [SerializeField] private Text m_NameText = null;
    [SerializeField] private Text m_LevelText = null;

    public override void Close()
    {
        // Close releases the view item, whereas ResetControls only hides it.
        m_CharacterDetailViewItem.HideAndRelease();
    }

    public void SetData(CHARACTER_TYPE charType, int idData, int level)
    {
        switch(charType)
        {
            case CHARACTER_TYPE.GIANT:
                {
                    // An unknown giant ID blanks the page instead of throwing on the table lookup.
                    if(!Datatable.Inst.dtGiantData.ContainsKey(idData))
                    {
                        ResetControls();
                        return;
                    }


                    Datatable.GiantData giantData = Datatable.Inst.dtGiantData[idData];
                    UpdateControls(giantData.CharID, level, giantData.Name);

                    break;
                }
            default:
                ResetControls();
                break;
        }
    }

    public void PlayWinAnimation()
    {
        m_CharacterDetailViewItem.PlayWinAnimation();
    }

    protected void UpdateControls(int idCharData, int level, string name)
    {
        // Level text is built from the COMMON_LEVEL entry of the UI text table with the level and
        // 45 as arguments.
        m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, level, 45);
        m_NameText.text = name;

        m_CharacterDetailViewItem.Show(idCharData);
    }

    protected override void ResetControls()
    {
        m_LevelText.text = string.Empty;
        m_NameText.text = string.Empty;

        m_CharacterDetailViewItem.Hide();
    }
}
