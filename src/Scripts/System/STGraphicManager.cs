/*
 * Loads font asset bundles from StreamingAssets at startup and applies them to registered STText
 * components. It also keeps a registry of STButtons by integer marker and offers hook points for
 * click and scroll-drag checks. Awake starts LoadFont, which unloads earlier font bundles, clears
 * m_STTextFont, loads the "default" bundle and then the bundle for the saved language, and finally
 * calls StyleInit on every registered text. Each bundle passes its first Font and its
 * STFontSetting factors to m_STTextFont. When loading finishes, every disabled MonoBehaviour on
 * this GameObject is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AL;
using UnityEngine;

/// <summary>
/// 텍스트를 관리하고 폰트 파일 번들 처리하는 클래스
/// </summary>
public class STGraphicManager : MonoBehaviour
{
    private static STGraphicManager m_Inst;
    public static STGraphicManager inst { get { return m_Inst; } }

    private HashSet<STText> m_STTextSet = new HashSet<STText>();
    [SerializeField]
    private STTextFont m_STTextFont;
    /// <summary>
    /// Static, so loaded bundles outlive this component and are unloaded at the start of the next
    /// LoadFont run.
    /// </summary>
    private static List<AssetBundle> fontAssetBundleList = new List<AssetBundle>();

    public void Awake()
    {
        // A later instance returns here without becoming inst or loading fonts.
        if (m_Inst != null)
        {
            return;
        }

        m_Inst = this;

        DeviceSaveManager.Inst.Initialize();

        StartCoroutine(LoadFont(OnCompleteLoadFont));
    }

    private void OnCompleteLoadFont()
    {
        // Runs only after both font bundles are processed, so disabled sibling components start
        // updating only once the fonts are set.
        var mbs = GetComponents<MonoBehaviour>();
        for (var i = 0; i < mbs.Length; i++)
        {
            var mb = mbs[i];
            if (mb.enabled == false)
                mb.enabled = true;
        }
    }
    private IEnumerator LoadFont(System.Action completeAction)
    {
        ClearFontAssetbundle();
        m_STTextFont.Clear();
        
        // Order matters: the language bundle is processed after the default, so its font and
        // factors are the last ones handed to m_STTextFont.
        yield return LoadDefaultFont();
        yield return LoadLanguageFont();
        
        RefreshTextStyle();
        
        if (completeAction != null) { completeAction(); }
    }
    
    private void ClearFontAssetbundle()
    {
        if (fontAssetBundleList.Count <= 0) { return; }
        // Unload(true) also destroys assets already loaded from these bundles.
        for (int i = 0; i < fontAssetBundleList.Count; i++) { fontAssetBundleList[i].Unload(true); }
        fontAssetBundleList.Clear();
    }

    private YieldInstruction LoadDefaultFont()
    {
        return StartCoroutine(LoadFont("default")); // 언어 정보가 없는 기본 폰트
    }
    
    private YieldInstruction LoadLanguageFont()
    {
        return StartCoroutine(LoadFont(DeviceSaveManager.Inst.GetLanguage()));
    }
    
    private IEnumerator LoadFont(string language)
    {
        // For example, language "default" gives <streamingAssetsPath>/Android/font_default.
        string bundlePath = AL.Util.StringFormat("{0}/{1}/{2}{3}", Application.streamingAssetsPath, "Android", "font_", language);

        AssetBundle assetBundle;

        if(bundlePath.Contains("://"))
        {
            WWW www = new WWW(bundlePath);

            while (www.isDone == false)
            {
                yield return null;
            }

            var bytes = www.bytes;
            // An empty download, a missing file or a null bundle ends this coroutine without
            // adding anything to m_STTextFont.
            if (bytes.Length == 0)
                yield break;

            var createRequest = AssetBundle.LoadFromMemoryAsync(bytes);

            while (createRequest.isDone == false)
            {
                yield return null;
            }
            
            assetBundle = createRequest.assetBundle;
        }
        else
        {
            if (!File.Exists(bundlePath))
                yield break;
            
            assetBundle = AssetBundle.LoadFromFile(bundlePath);
        }

        if (assetBundle == null)
            yield break;

        LoadFontAssetBundle(assetBundle);
    }

    private void LoadFontAssetBundle(AssetBundle bundle)
    {
        if (bundle == null) { return; }
        var fonts = bundle.LoadAllAssets<Font>();
        // Only the first Font and the first STFontSetting in the bundle are used.
        if (fonts != null && fonts.Length > 0) { m_STTextFont.SetFont(fonts[0]); }
        var fontSettings = bundle.LoadAllAssets<STFontSetting>();
        if (fontSettings != null && fontSettings.Length > 0)
        {
            m_STTextFont.SetFactor(fontSettings[0].fontSizeFactor, fontSettings[0].lineSpaceFactor);
        }
        fontAssetBundleList.Add(bundle);
    }

    public void AddText(STText text) { m_STTextSet.Add(text); }

    public void RemoveText(STText text) { m_STTextSet.Remove(text); }

    private void RefreshTextStyle()
    { 
        var iter = m_STTextSet.GetEnumerator();
        while (iter.MoveNext())
        {
            var text = iter.Current;
            text.StyleInit();
        } 
    }
    
    public STButton GetSTButton(int marker)
    {
        // Returns the first button in registration order for this marker whose GameObject is
        // active in the hierarchy, or null when there is none.
        if (m_MarkedButtonData.ContainsKey(marker) == false 
            ||m_MarkedButtonData[marker] == null 
            || m_MarkedButtonData[marker].Count <= 0)
        {
            return null;
        }

        for (int i = 0; i < m_MarkedButtonData[marker].Count; i++)
        {
            if (m_MarkedButtonData[marker][i].gameObject.activeInHierarchy)
                return m_MarkedButtonData[marker][i];
        }

        return null;
    }
    
    private Dictionary<int, List<STButton>> m_MarkedButtonData = new Dictionary<int, List<STButton>>();
    public void AddButton(STButton button, HashSet<int> markerSet)
    {
        if (markerSet == null || markerSet.Count <= 0)
        {
            return;
        }

        var enumerator = markerSet.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var marker = enumerator.Current;
            if (m_MarkedButtonData.ContainsKey(marker) == false || m_MarkedButtonData[marker] == null)
            {
                m_MarkedButtonData[marker] = new List<STButton>();
            }
            // A button added twice under the same marker appears twice, and List.Remove in
            // RemoveButton drops only one occurrence.
            m_MarkedButtonData[marker].Add(button);
        }
    }

    public void RemoveButton(STButton button, HashSet<int> markerSet)
    {
        if (markerSet == null || markerSet.Count <= 0)
        {
            return;
        }

        var enumerator = markerSet.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var marker = enumerator.Current;
            if (m_MarkedButtonData.ContainsKey(marker) && m_MarkedButtonData[marker] != null)
            {
                m_MarkedButtonData[marker].Remove(button);
            }
        }
    }

    public Func<STButton, bool> willClickButtonDelegate = null;
    public Action<STButton> clickButtonDelegate = null;
    public Func<bool> willDragScrollRectDelegate = null;
    
    public bool OnWillClickButton(STButton button)
    {
        // With no delegate assigned, clicks are allowed; otherwise the delegate decides.
        return willClickButtonDelegate == null || willClickButtonDelegate(button);
    }

    public void OnClickButton(STButton button)
    {
        if (clickButtonDelegate != null)
        {
            clickButtonDelegate.Invoke(button);
        }
    }

    public bool OnWillDragScrollRect()
    {
        return willDragScrollRectDelegate == null || willDragScrollRectDelegate();
    }
}
