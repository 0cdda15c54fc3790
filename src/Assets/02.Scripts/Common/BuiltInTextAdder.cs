/*
 * Loads a bundled JSON resource of per-language UI strings once, then copies one language's
 * strings into the shared data tables. The lazily created singleton reads the resource on the
 * first AddBuiltInString call. It picks the language from the given key, else from the device's
 * system language, else from the configured default. It then writes each id as a UIText row plus a
 * text entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuiltInTextAdder
{
    /// <summary>
    /// Strings keyed by language, then by UI text id.
    /// </summary>
    private Dictionary<string, Dictionary<int, string>> m_TextDic = new Dictionary<string, Dictionary<int, string>>();
    /// <summary>
    /// Maps system language names to language keys in the text table.
    /// </summary>
    private Dictionary<string, string> m_LanguageDic = new Dictionary<string, string>();
    private static BuiltInTextAdder m_Inst = null;
    private bool m_Loaded = false;
    private string m_JsonfilePath = "BuiltInText";
    public static BuiltInTextAdder inst
    {
        get
        {
            if(null == m_Inst)
            {
                m_Inst = new BuiltInTextAdder();
            }
            return m_Inst;
        }
    }
    public void AddBuiltInString(string language)
    {
        Load();
        // Whichever fallback is picked must exist as a key in the text table, or the lookup below
        // throws.
        if (string.IsNullOrEmpty(language) || !m_TextDic.ContainsKey(language))
        {
            string systemLanguage = Application.systemLanguage.ToString();
            if (m_LanguageDic.ContainsKey(systemLanguage))
            {
                language = m_LanguageDic[systemLanguage];
            }
            else
            {
                language = Global.cfg.GetString("defaultLanguage", "");
            }
        }
        AddToDataTableFromDic(m_TextDic[language]);
    }

    private void Load()
    {
        if (m_Loaded)
        {
            return;
        }

        string jsonString = (Resources.Load(m_JsonfilePath) as TextAsset).text;
        IDictionary jsonDic = AL.Util.JsonDecode(jsonString) as IDictionary;
        AL.Util.GetDictFields(m_TextDic, jsonDic["text"] as IDictionary);
        AL.Util.GetDictFields(m_LanguageDic, jsonDic["language"] as IDictionary);
        m_Loaded = true;
    }

    private void AddToDataTableFromDic(Dictionary<int, string> builtInStringDic)
    {
        var enumerator = builtInStringDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Datatable.UIText tableData = new Datatable.UIText();
            int id = enumerator.Current.Key;
            tableData.ID = id;

            // Indexer assignment replaces any existing row with the same id. The row holds only
            // the id, and its text is stored under a key such as UIText.Text.5 for id 5.
            Datatable.Inst.dtUIText[id] = tableData;

            string id2 = string.Format("UIText.Text.{0}", id);
            if (Datatable.Inst.dtML == null)
                Datatable.Inst.dtML = new Dictionary<string, string>();
            Datatable.Inst.dtML[id2] = enumerator.Current.Value;
        }
    }
}
