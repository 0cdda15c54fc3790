using System;
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SplashSceneHandler : MonoBehaviour
{
    [Serializable]
    public class CIData
    {
        public Color backgroundColor;
        public Sprite ciSprite;
    }

    [SerializeField]
    CIData[] m_CIDatas;
    [SerializeField]
    Image m_BackgroundImage;
    [SerializeField]
    Image m_CIImage;

    void Start()
    {
        if (BaseOperatorUnit.instance != null)
            Destroy(BaseOperatorUnit.instance.gameObject);

        StartCoroutine(RunAnimation());
    }

    IEnumerator RunAnimation()
    {
#if UNITY_ANDROID && UNITY_GOOGLE
        Handheld.PlayFullScreenMovie("Android/Splash_Google.mp4", Color.black, FullScreenMovieControlMode.Hidden);
#elif UNITY_ANDROID && UNITY_ONE
        Handheld.PlayFullScreenMovie("Android/Splash_One.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
#elif UNITY_ANDROID
        Handheld.PlayFullScreenMovie("Android/Splash.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
#elif UNITY_IOS
        Handheld.PlayFullScreenMovie("Splash.mov", Color.black, FullScreenMovieControlMode.CancelOnInput);
#endif

        // 충분히 Awake한 다음에 실행하자.
        yield return new WaitForSeconds(0.2f);

        WaitForSeconds delay = new WaitForSeconds(2);
        RectTransform ciImageRectTransform = m_CIImage.rectTransform;

        // base color 및 image 설정.
        for (int i = 0; i < m_CIDatas.Length; ++i)
        {
            CIData data = m_CIDatas[i];
            Sprite ciSprite = data.ciSprite;

            m_BackgroundImage.color = data.backgroundColor;
            m_CIImage.sprite = ciSprite;
            ciImageRectTransform.sizeDelta = ciSprite.textureRect.size;

            yield return delay;
        }

        m_CIImage.gameObject.SetActive(false);

        MoveNext();
    }

    void MoveNext()
    {
        // 메인으로 이동
        SceneManager.LoadSceneAsync("0_Title");
    }
}
