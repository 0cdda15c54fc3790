/*
 * Animates a lobby character illustration. Each sequence releases the previous one, snaps the
 * image to a start X, slides it to an end X and plays the character's voice. After a configured
 * hold, it stops the voice and slides back. In own-character mode, enabling the object loops
 * through the account's heroes; otherwise ChangeCharacter shows one character on demand.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(STRawImage))]
public class CharacterImageMover : MonoBehaviour
{
    [SerializeField] private float m_StartPosX;
    [SerializeField] private float m_EndPosX;
    /// <summary>
    /// When set, the component cycles the account's heroes itself and ignores ChangeCharacter.
    /// </summary>
    [SerializeField] private bool m_IsMyCharacter;
    private WaitForSeconds m_WaitAction;
    private WaitForSeconds m_MoveWaitAction;
    private STRawImage m_CharacterImage;
    private SoundManagerAudioSource m_Voice;

    private void Awake()
    {
        m_CharacterImage = GetComponent<STRawImage>();
        m_CharacterImage.SetAlpha(0.0f);
        // The hold time is read once here, so later setting changes do not apply to this instance.
        m_WaitAction = new WaitForSeconds(Datatable.Inst.settingData.LobbyCharacterReplaceDurationSec);
        // Matches the 0.3-second slide-out, so a sequence ends only after the image is back.
        m_MoveWaitAction = new WaitForSeconds(0.3f);
    }

    private void OnEnable()
    {
        if (m_IsMyCharacter)
        {
            StartCoroutine("LoadMyCharacter");
        }
    }

    private void OnDisable()
    {
        Release();
    }

    public void ChangeCharacter(int idCharData)
    {
        if (m_IsMyCharacter)
        {
            return;
        }
        // Stops any running sequence first; an unknown id just hides the image.
        StopAllCoroutines();

        Datatable.CharData charData;
        if (Datatable.Inst.dtCharData.TryGetValue(idCharData, out charData))
        {
            StartCoroutine(LoadSingleCharacter(charData));
        }
        else
        {
            m_CharacterImage.SetAlpha(0.0f);
        }
    }

    private IEnumerator LoadMyCharacter()
    {
        m_CharacterImage.SetAlpha(0.0f);
        //본인 캐릭터의 경우 처음에 처리하고 있는 리스폰이벤트와의 싱크가 맞지 않아 여러번 로드되는 문제가 있어서, 한 프레임 쉼.
        yield return null;
        var heroDatas = AccountDataStore.instance.GetAllHeroDatasList();
        if (heroDatas.Count <= 0)
        {
            yield break;
        }
        // With three heroes and a start of 2, the order is 2, 0, 1, 2 and so on.
        int index = Random.Range(0, heroDatas.Count);
        while (true)
        {
            // While a tutorial plays, the loop waits frame by frame without advancing the index.
            if (UITutorialEventManager.instance.IsPlaying())
            {
                yield return null;
                continue;
            }

            yield return StartCoroutine(LoadSingleCharacter(heroDatas[index].charData));
            ++index;
            if (index >= heroDatas.Count)
            {
                index = 0;
            }
        }
    }

    private IEnumerator LoadSingleCharacter(Datatable.CharData charData)
    {
        // Clears tweens and voice left by an interrupted sequence, so they do not overlap the new
        // one.
        Release();
        // A zero duration snaps the image to the start position before it slides in.
        m_CharacterImage.rectTransform.DOAnchorPosX(m_StartPosX, 0.0f);
        m_CharacterImage.AsyncLoadTexture(charData.IllustImage);
        m_CharacterImage.rectTransform.DOAnchorPosX(m_EndPosX, 0.3f);
        GameSoundHelper.Play_Voice_Get(charData, out m_Voice);
        yield return m_WaitAction;
        if (m_Voice != null)
        {
            m_Voice.Stop();
            m_Voice = null;
        }
        m_CharacterImage.rectTransform.DOAnchorPosX(m_StartPosX, 0.3f);
        yield return m_MoveWaitAction;
    }

    public void Release()
    {
        m_CharacterImage.rectTransform.DOKill();
        if (m_Voice != null)
        {
            m_Voice.Stop();
            m_Voice = null;
        }
    }
}
