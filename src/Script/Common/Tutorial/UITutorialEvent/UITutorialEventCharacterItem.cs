/*
 * Drives a 2D tutorial character: a name, an optional title, a body image loaded asynchronously,
 * and one of three speech bubbles. SetCharacter reads from Datatable only when the type and id
 * pair changes. SetStand slides the root horizontally and re-shows the remembered text, so the
 * bubble that matches the new stand appears. SetSpeech chooses the bubble by stand: a center stand
 * uses the center bubble, a left stand the right bubble, and a right stand the left bubble. It
 * then resets every bubble to its upper position. HideText clears the remembered text and hides
 * all bubbles.
 */
using UnityEngine;
using System;
using STDOTweenExtensions;

public class UITutorialEventCharacterItem : MonoBehaviour
{
    #region Field
    [SerializeField]
    private RectTransform m_RootRectTransform;

    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private STText m_TitleText;

    [SerializeField]
    private STRawImage m_CharacterImage;

    [SerializeField]
    private SpriteSet m_SpeechSpriteSet;

    [SerializeField]
    private SpeechObject m_CenterSpeech;

    [SerializeField]
    private SpeechObject m_LeftSpeech;

    [SerializeField]
    private SpeechObject m_RightSpeech;

    private CHARACTER_TYPE m_Type;
    private int m_ID;

    /// <summary>
    /// Starts as None, the enum default. Until SetStand is called, SetSpeech shows no bubble.
    /// </summary>
    private StandType m_StandType;

    private SpeechPosition m_TextPosition;

    /// <summary>
    /// Kept so that SetStand can show the same text again after a move.
    /// </summary>
    private string m_Text;
    #endregion // Field

    public bool IsEqual(CHARACTER_TYPE type, int id)
    {
        return m_Type == type && m_ID == id;
    }

    public void SetCharacter(CHARACTER_TYPE type, int id)
    {
        // Unlike the 3D dialog item, this item does not activate the object here. PlayHide does
        // not clear the stored pair, so the same pair is still skipped after a hide.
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
    }

    public void SetStand(StandType standType)
    {
        m_StandType = standType;

        switch (m_StandType)
        {
            case StandType.Left:
                // The stands place the root at x -450, 0 or 450 and keep the current y. None
                // leaves the position as it is.
                m_RootRectTransform.anchoredPosition = new Vector2(-450f, m_RootRectTransform.anchoredPosition.y);
                break;
            case StandType.Center:
                m_RootRectTransform.anchoredPosition = new Vector2(0f, m_RootRectTransform.anchoredPosition.y);
                break;
            case StandType.Right:
                m_RootRectTransform.anchoredPosition = new Vector2(450f, m_RootRectTransform.anchoredPosition.y);
                break;
        }

        // Re-applies the stored text so that the bubble follows the new stand. An empty text still
        // shows an empty bubble.
        SetSpeech(m_Text);
    }

    public void PlayMoveTo(StandType standType)
    {
        SetStand(standType);
        // SetStand has just re-shown the old text, so this leaves the character moved with no
        // bubble and an empty stored text.
        HideText();
    }

    public void PlayHide()
    {
        gameObject.SetActive(false);
        HideText();
    }

    public void SetSpeech(string text)
    {
        m_Text = text;

        // StandType.None matches no case, so no bubble is shown and the earlier bubbles keep their
        // state. Only the positions are reset below.
        switch(m_StandType)
        {
            case StandType.Center:
                SetSpeech(m_Text, m_CenterSpeech, m_LeftSpeech, m_RightSpeech);
                break;
            case StandType.Left:
                SetSpeech(m_Text, m_RightSpeech, m_CenterSpeech, m_LeftSpeech);
                break;
            case StandType.Right:
                SetSpeech(m_Text, m_LeftSpeech, m_CenterSpeech, m_RightSpeech);
                break;
        }

        // All three bubbles go back to Upper, which overrides any earlier SetSpeechPosition. To
        // use another position, call SetSpeechPosition after SetSpeech.
        SetSpeechPosition(SpeechPosition.Upper);
    }

    public void SetSpeechPosition(SpeechPosition textPosition)
    {
        m_TextPosition = textPosition;

        // Applied to all three bubbles, hidden ones included.
        SetSpeechTextType(m_CenterSpeech, m_TextPosition);
        SetSpeechTextType(m_LeftSpeech, m_TextPosition);
        SetSpeechTextType(m_RightSpeech, m_TextPosition);
    }

    public void SetSpeechType(int index)
    {
    }

    public void HideText()
    {
        m_Text = string.Empty;

        HideSpeechText();
    }

    #region Private Func
    private void SetMonsterCharacter(int idMonster)
    {
        string name = Datatable.Inst.GetMonsterName(idMonster);
        // Only the NPC path fills a title, and it looks the title up by the NPC id. The other
        // paths leave it empty.
        string title = string.Empty;
        string faceImage = Datatable.Inst.GetMonsterFaceImage(idMonster);

        SetCharacter(name, title, faceImage);
    }

    private void SetHeroCharacter(int idHero)
    {
        string name = Datatable.Inst.GetHeroName(idHero);
        string title = string.Empty;
        string faceImage = Datatable.Inst.GetHeroFaceImage(idHero);

        SetCharacter(name, title, faceImage);
    }

    private void SetGiantCharacter(int idGiant)
    {
        string name = Datatable.Inst.GetGiantName(idGiant);
        string title = string.Empty;
        string faceImage = Datatable.Inst.GetGiantFaceImage(idGiant);

        SetCharacter(name, title, faceImage);
    }

    private void SetNPCCharacter(int idNPC)
    {
        string name = Datatable.Inst.GetNPCName(idNPC);
        string title = Datatable.Inst.GetTitleName(idNPC);
        string faceImage = Datatable.Inst.GetNPCFaceImage(idNPC);

        SetCharacter(name, title, faceImage);
    }

    private void SetCharacter(string name, string title, string faceImage)
    {
        m_NameText.text = name;
        m_TitleText.text = title;
        // The image path is derived from the face image path. For example, "a/face/b" becomes
        // "a/character/body/b.png". Replace changes every occurrence of "face", not just the
        // first.
        faceImage = faceImage.Replace("face", "character/body");
        faceImage += ".png";
        m_CharacterImage.AsyncLoadTexture(faceImage);
    }

    private void SetSpeech(string text, SpeechObject showSpeechObject, params SpeechObject[] hideSpeechObjects)
    {
        // The other bubbles are hidden before the chosen one is shown, so at most one of the three
        // stays active.
        for (int i = 0; i < hideSpeechObjects.Length;i++ )
        {
            hideSpeechObjects[i].gameObject.SetActive(false);
        }

        showSpeechObject.gameObject.SetActive(true);
        showSpeechObject.text.text = text;

        SetSpeechTextType(showSpeechObject, SpeechPosition.Upper);
    }

    private void HideSpeechText()
    {
        m_CenterSpeech.gameObject.SetActive(false);
        m_LeftSpeech.gameObject.SetActive(false);
        m_RightSpeech.gameObject.SetActive(false);
    }

    private void SetSpeechTextType(SpeechObject speechObject, SpeechPosition textType)
    {
        switch(textType)
        {
            case SpeechPosition.Upper:
                speechObject.rectTransform.anchoredPosition = speechObject.upperPosition;
                break;
            case SpeechPosition.Middle:
                speechObject.rectTransform.anchoredPosition = speechObject.middlePosition;
                break;
            case SpeechPosition.Lower:
                speechObject.rectTransform.anchoredPosition = speechObject.lowerPosition;
                break;
        }
    }
    #endregion // Private Func

    #region Enum
    public enum StandType
    {
        None,
        Center,
        Left,
        Right,
    }

    public enum SpeechPosition
    {
        Upper,
        Middle,
        Lower,
    }
    #endregion // Enum

    #region Class
    [Serializable]
    private struct SpeechObject
    {
        public GameObject gameObject;
        public STImage backgroundImage;
        public STText text;

        public Vector2 upperPosition;
        public Vector2 middlePosition;
        public Vector2 lowerPosition;

        /// <summary>
        /// Filled from the GameObject's transform the first time it is read. It stays null if that
        /// transform is not a RectTransform.
        /// </summary>
        private RectTransform m_RectRransformRef;       
        public RectTransform rectTransform
        {
            get
            {
                if (m_RectRransformRef == null)
                {
                    m_RectRransformRef = gameObject.transform as RectTransform;
                }

                return m_RectRransformRef;
            }
        }
    }
    #endregion // Class
}
