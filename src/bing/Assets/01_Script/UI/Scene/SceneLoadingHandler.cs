/*
 * Runs scene transitions behind a loading screen. Load starts LoadProcess, which blocks input,
 * fades the loading canvas in, loads the scene asynchronously, fades the canvas out and releases
 * input. A hold request keeps the screen up after the load until FinishLoadProgress is called. The
 * screen shows a random tip for the user's level with its image, and prefers a language-specific
 * image when Init found one in the resource list. A new tip image is loaded after each fade-out,
 * ready for the next load; Init must run before the first Load because it loads the first tip.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Datatable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using AL;

public class SceneLoadingHandler : MonoBehaviour
{
    [SerializeField] CanvasGroup m_CanvasGroup;
    [SerializeField] STRawImage m_LoadingImage;
    [SerializeField] STText m_TipText;
    [SerializeField] STText m_TipTitle;
    [SerializeField] GameObject m_TipObject;

    private int m_CurIndex = -1;
    private Tip[] m_TipData;

    private int m_PrevLevel = -1;

    public bool isLoading { get; private set; }
    public bool isHolding { get; private set;  }

    /// <summary>
    /// Tip image names that have a copy under the current language's loading folder, stored with
    /// that folder prefix removed.
    /// </summary>
    private List<string> m_LoadingMLFileNames = new List<string>();

    const string LOADING_ML_PATH = "raw/img/loading.{0}/";
    const string LOADING_FILE_PATH = "loading/{0}";
    const string LOADING_ML_FILE_PATH = "loading.{0}/{1}";

    const float START_DURATION = 0.2f;
    const float FINISH_DURATION = 0.5f;

    private void Awake()
    {
        isLoading = false;
        isHolding = false;
    }

    public void Init()
    {
        // With language L the prefix is raw/img/loading.L/, so a resource named
        // raw/img/loading.L/tip01 adds tip01 to the list.
        string loadingPath = Util.StringFormat(LOADING_ML_PATH, DeviceSaveManager.Inst.GetLanguage());
        List<string> resourceFileNames = ResourceManager.Inst.resfiles.Keys.Cast<string>().ToList();
        for (int i = 0; i < resourceFileNames.Count; i++)
        {
            if (resourceFileNames[i].StartsWith(loadingPath))
            {
                m_LoadingMLFileNames.Add(resourceFileNames[i].Substring(loadingPath.Length));
            }
        }

        LoadImage();
    }

    private void LoadImage()
    {
        Tip tip;

        var curLevel = AccountDataStore.instance.user.level;

        // Tips are filtered again only when the user level changes; a tip qualifies when LvMin <=
        // level <= LvMax.
        if(m_PrevLevel != curLevel)
            m_TipData = Datatable.Inst.dtTip.Values.Where(item1 => item1.LvMin <= curLevel && item1.LvMax >= curLevel).ToArray();

        m_PrevLevel = curLevel;
        // Random.Range with int bounds excludes the upper bound, so the index falls in 0 to Length
        // - 1.
        m_CurIndex = UnityEngine.Random.Range(0, m_TipData.Length);

        tip = m_TipData[m_CurIndex];
        string tipFilePath = Util.StringFormat(LOADING_FILE_PATH, tip.Image);
        if (m_LoadingMLFileNames.Contains(tip.Image))
        {
            tipFilePath = Util.StringFormat(LOADING_ML_FILE_PATH, DeviceSaveManager.Inst.GetLanguage(), tip.Image);
        }

        // The old texture is captured before the async load and unloaded only after the new
        // texture is assigned, so the image never points at a released texture.
        var beforeTexture = m_LoadingImage.texture;
        ResourceManager.Inst.AsyncLoadTextureInFile(tipFilePath, (tex) =>
        {
            m_LoadingImage.texture = tex;
            UnloadImage(beforeTexture);
        });
    }

    private void UnloadImage(Texture beforeTexture)
    {
        if (beforeTexture == null)
            return;

        ResourceManager.Inst.UnloadTexture(beforeTexture);
    }

    public Coroutine Load(string sceneName, bool isHold, UnityAction<Scene, LoadSceneMode> cbSceneLoaded, bool visibleLoadingScene)
    {
        return StartCoroutine(LoadProcess(sceneName, isHold, cbSceneLoaded, visibleLoadingScene));
    }

    public void FinishLoadProgress()
    {
        isHolding = false;
        StartCoroutine(FinishLoading(FINISH_DURATION, true));
    }

    IEnumerator LoadProcess(string sceneName, bool isHold, UnityAction<Scene, LoadSceneMode> cbSceneLoaded, bool visibleLoadingScene)
    {
        InputBlocker.inst.SetBlockByScene();

        // While a previous load is held, the screen is already visible, so the fade-in is skipped.
        if (!isHolding)
        {
            yield return StartCoroutine(StartLoading(START_DURATION, visibleLoadingScene));
        }

        if (cbSceneLoaded != null)
        {
            UnityAction<Scene, LoadSceneMode> cbSceneLoaded2 = null;
            // The wrapper removes itself after the first sceneLoaded event, so the caller's
            // callback fires for this load only.
            cbSceneLoaded2 = (scene, loadSceneMode) =>
            {
                cbSceneLoaded(scene, loadSceneMode);
                SceneManager.sceneLoaded -= cbSceneLoaded2;
            };
            SceneManager.sceneLoaded += cbSceneLoaded2;
        }

        isLoading = true;
        // When a hold is requested, isHolding stays true after the load ends, until
        // FinishLoadProgress clears it and fades the screen out.
        isHolding = isHold;

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            yield return null;
        }

        isLoading = false;

        // A held load ends here with the screen still up and input still blocked.
        if (isHold) yield break;

        yield return StartCoroutine(FinishLoading(FINISH_DURATION, visibleLoadingScene));
    }

    IEnumerator StartLoading(float duration, bool visibleLoadingScene = true)
    {
        yield return null;
        LoadingManager.inst.Connecting(true);
        if (visibleLoadingScene == false) yield break;

        // Tip text is filled only when the index chosen by LoadImage lies within the current tip
        // array; otherwise both texts are blanked.
        if (m_TipData.Length > m_CurIndex && m_TipData[m_CurIndex] != null)
        {
            m_TipText.text = m_TipData[m_CurIndex].Text;
            m_TipTitle.text = m_TipData[m_CurIndex].Title;
        }
        else
        {
            m_TipText.text = string.Empty;
            m_TipTitle.text = string.Empty;
        }

        m_CanvasGroup.gameObject.SetActive(true);
        yield return StartCoroutine(Giant.Util.ChangeCanvasGroupAlpha(m_CanvasGroup, 0f, 1f, duration));
    }

    IEnumerator FinishLoading(float duration, bool visibleLoadingScene = true)
    {
        LoadingManager.inst.Connecting(false);

        yield return null;

        if (visibleLoadingScene)
        {
            yield return StartCoroutine(Giant.Util.ChangeCanvasGroupAlpha(m_CanvasGroup, 1f, 0f, duration));
            m_CanvasGroup.gameObject.SetActive(false);
            // The next tip image is prepared while the screen is hidden.
            LoadImage();
        }

        InputBlocker.inst.ResetBlockByScene();
    }
}
