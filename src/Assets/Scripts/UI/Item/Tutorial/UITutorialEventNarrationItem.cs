/*
 * Runs the narration steps of a tutorial: a full background image with a text line, a main picture
 * and a popup picture, each shown or hidden on request. Fades go through DOVirtual.Float over
 * ANIMATION_TIME. InputBlocker is set for this object before each tween and reset in the tween's
 * completion callback, after the step's own callback runs. Most steps end by calling
 * CallNextAction, while the background-with-text step leaves that to OnClickCloseButton. Hide
 * fades the background, then HideItem deactivates every part and forgets the cached image paths,
 * so the next image request loads its texture again.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using STExtensions;

public class UITutorialEventNarrationItem : UITutorialEventItem
{
    private enum NarrationState
    {
        ShowImage,
        ShowText,
        HideText
    }

    [SerializeField]
    private STText m_ContentText;
    [SerializeField]
    private STImage m_BGImage;
    [SerializeField]
    private STRawImage m_MainImage;
    [SerializeField]
    private STRawImage m_PopupImage;
    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Duration in seconds shared by every fade in this item.
    /// </summary>
    private float ANIMATION_TIME = 1.5f;

    /// <summary>
    /// Paths of the last loaded textures. A request with the same path skips AsyncLoadTexture.
    /// </summary>
    private string m_MainImgPath = null;
    private string m_PopupImgPath = null;

    private NarrationState m_State = NarrationState.ShowImage;

    public override void Show(params object[] values)
    {
        base.Show(values);

        gameObject.SetActive(true);
        m_BGImage.gameObject.SetActive(true);

        // With null values, the object and background are turned on, but nothing fades and no next
        // action is called.
        if (values == null) return;

        // With two or more values, values[0] is the text, values[1] says whether to fade, and the
        // optional values[2] is the anchor, defaulting to the current alignment. With one value,
        // only the fade flag is given.
        if (values.Length >= 2)
        {
            //텍스트   
            ShowBGImage((string)values[0], (bool)values[1], values.Length > 2 ? (TextAnchor)values[2] : m_ContentText.alignment);
        }
        else
        {
            //다이얼로그   
            ShowBGImage((bool)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        if (values == null || values.Length < 1) return;

        // values[0] is the fade flag. HideItem runs only after the background is gone.
        HideBGImage((bool)values[0], HideItem);
    }

    public void HideMainImage(bool isShowAnimation)
    {
        if (isShowAnimation)
        {
            SetInputBlock(true);
            DOVirtual.Float(1.0f, 0.0f, ANIMATION_TIME, (value) =>
            {
                m_MainImage.SetAlpha(value);
            }).OnComplete(() =>
            {
                // If the background was already hidden, Hide is called with the same flag to
                // deactivate the rest of the item before moving on.
                if (m_BGImage.gameObject.activeSelf == false)
                {
                    Hide(isShowAnimation);
                }
                CallNextAction();
                // Input is released only after the next action has been started.
                SetInputBlock(false);
            });
        }
        else
        {
            m_MainImage.gameObject.SetActive(false);
            if (m_BGImage.gameObject.activeSelf == false)
            {
                Hide(isShowAnimation);
            }
            CallNextAction();
        }
    }

    void HideItem()
    {
        gameObject.SetActive(false);
        m_MainImage.gameObject.SetActive(false);
        m_BGImage.gameObject.SetActive(false);
        HideText();

        // Clearing the paths forces the next request for the same image to load it again.
        m_MainImgPath = null;

        m_PopupImgPath = null;
        m_PopupImage.gameObject.SetActive(false);
    }

    void ShowBGImage(string text, bool isShowAnimation, TextAnchor anchor)
    {
        // Text appears only after the background fade completes. No CallNextAction is made here,
        // so the step waits for OnClickCloseButton.
        SetBGImg(isShowAnimation, () =>
        {
            //글자 나오는 설정
            SetSpeech(text, anchor);
        });
    }

    void ShowBGImage(bool isShowAnimation)
    {
        // Without text there is nothing to wait on, so the next action runs as soon as the
        // background is in.
        SetBGImg(isShowAnimation, CallNextAction);
    }

    private void HideBGImage(bool isShowAnimation, System.Action onEndAnimation)
    {
        if (isShowAnimation)
        {
            //애니메이션
            SetInputBlock(true);
            DOVirtual.Float(1.0f, 0.0f, ANIMATION_TIME, (value) =>
            {
                m_BGImage.SetAlpha(value);
            }).OnComplete(() =>
            {
                m_BGImage.gameObject.SetActive(false);
                if (onEndAnimation != null)
                {
                    onEndAnimation.Invoke();
                }
                SetInputBlock(false);
            });
        }
        else
        {
            //바로 꺼짐
            m_BGImage.gameObject.SetActive(false);
            if (onEndAnimation != null)
            {
                onEndAnimation.Invoke();
            }
        }
    }

    public void ShowPopupImage(string imagePath, string text, TextAnchor anchor)
    {
        m_PopupImage.gameObject.SetActive(true);

        // The texture loads only when the path changes, but the caption is set on every call.
        if (string.IsNullOrEmpty(m_PopupImgPath) || !m_PopupImgPath.Equals(imagePath))
        {
            m_PopupImgPath = imagePath;
            m_PopupImage.AsyncLoadTexture(m_PopupImgPath);
        }

        SetSpeech(text, anchor);
    }

    public void HidePopupImage()
    {
        m_PopupImgPath = null;
        m_PopupImage.gameObject.SetActive(false);

        // Hiding the popup counts as a finished step.
        CallNextAction();
    }

    public void SetSpeech(string text, TextAnchor anchor)
    {
        m_ContentText.text = text;
        m_ContentText.alignment = anchor;
    }

    public void OnClickCloseButton()
    {
        HideText();
        CallNextAction();
    }

    public void ShowMainImage(string imgPath, string contentString, TextAnchor anchor, bool isShowAnimation)
    {
        gameObject.SetActive(true);
        m_MainImage.gameObject.SetActive(true);

        // Text and alignment are applied only after the main image is in. This path calls no next
        // action.
        SetMainImg(imgPath, isShowAnimation, () =>
        {
            //에니메이션 완료 후
            m_ContentText.text = contentString;
            m_ContentText.alignment = anchor;
        });
    }


    public void ShowMainImage(string imgPath, bool isImmediate)
    {
        m_MainImage.gameObject.SetActive(true);
        // isImmediate is passed on as the fade flag, so true fades the image in and false shows it
        // at full alpha. In both cases CallNextAction runs afterwards.
        SetMainImg(imgPath, isImmediate, CallNextAction);
    }

    private void SetMainImg(string imgPath, bool isShowAnimation, System.Action onCompleteAnimation)
    {
        m_MainImage.gameObject.SetActive(true);

        if (string.IsNullOrEmpty(m_MainImgPath) || !m_MainImgPath.Equals(imgPath))
        {
            m_MainImage.AsyncLoadTexture(imgPath);
            m_MainImgPath = imgPath;
        }

        MainImageAnimation(isShowAnimation, onCompleteAnimation);
    }

    private void MainImageAnimation(bool isShowAnimation, System.Action onCompleteAnimation)
    {
        if (isShowAnimation)
        {
            // Alpha starts at 0 so the fade does not begin from whatever alpha an earlier hide
            // left behind.
            m_MainImage.SetAlpha(0.0f);

            SetInputBlock(true);

            DOVirtual.Float(0.0f, 1.0f, ANIMATION_TIME, (value) =>
            {
                m_MainImage.SetAlpha(value);
            }).OnComplete(() =>
            {
                if (onCompleteAnimation != null)
                {
                    onCompleteAnimation();
                }
                SetInputBlock(false);
            });
        }
        else
        {
            // Without a fade, alpha is forced to 1, undoing any earlier fade-out.
            m_MainImage.SetAlpha(1.0f);
            if (onCompleteAnimation != null)
            {
                onCompleteAnimation();
            }
        }
    }
    private void HideText()
    {
        m_ContentText.text = string.Empty;
    }

    private void SetBGImg(bool isShowAnimation, System.Action onCompleteAnimation)
    {
        m_BGImage.gameObject.SetActive(true);
        if (isShowAnimation)
        {
            SetInputBlock(true);
            DOVirtual.Float(0.0f, 1.0f, ANIMATION_TIME, (value) =>
            {
                m_BGImage.SetAlpha(value);
            }).OnComplete(() =>
            {
                if (onCompleteAnimation != null)
                {
                    onCompleteAnimation();
                }
                SetInputBlock(false);
            });
        }
        else
        {
            m_BGImage.SetAlpha(1.0f);
            if (onCompleteAnimation != null)
            {
                onCompleteAnimation();
            }
        }
    }

    private void SetInputBlock(bool isBlock)
    {
        // Both calls pass this gameObject. Each fade pairs a block at its start with a reset in
        // its completion callback.
        if (isBlock)
        {
            InputBlocker.inst.SetBlock(gameObject);
        }
        else
        {
            InputBlocker.inst.ResetBlock(gameObject);
        }
    }
}
