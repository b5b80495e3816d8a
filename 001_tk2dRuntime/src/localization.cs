using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The phrase table of the current language, loaded from Resources/Localization/&lt;language&gt;.txt:
/// one "#key=text" a line, lines starting with "//" are comments. Text keys begin with "#"; a
/// string that is not in the table is given back unchanged, so plain text passes through.
/// </summary>
public class localization
{
    const string TablePath = "Localization/";

    public static readonly localization Instance = new localization();

    // Only the English table ships with the game.
    SystemLanguage currentLanguage = SystemLanguage.English;
    Dictionary<string, string> phrases;

    /// <summary>
    /// Loads the table unless it is loaded already, so every scene's loader may call it.
    /// </summary>
    public void TryInit()
    {
        if (phrases == null)
        {
            Load();
        }
    }

    void Load()
    {
        phrases = new Dictionary<string, string>();
        TextAsset table = Resources.Load(TablePath + currentLanguage.ToString(), typeof(TextAsset)) as TextAsset;
        if (table == null)
        {
            Debug.LogWarning("No phrase table for " + currentLanguage);
        }
        else
        {
            foreach (string line in table.text.Split('\n'))
            {
                string l = line.TrimEnd('\r');
                int eq = l.IndexOf('=');
                if (eq > 0 && !l.StartsWith("//"))
                {
                    phrases[l.Substring(0, eq)] = l.Substring(eq + 1);
                }
            }
        }
        tk2dTextMesh.Localize = GetPhrase;
        events_manager.FireLocalizationDataReloaded();
    }

    public static string GetPhrase(string key)
    {
        string text;
        Instance.TryInit();
        return key != null && Instance.phrases.TryGetValue(key, out text) ? text : key;
    }

    public static bool PhraseExists(string key)
    {
        Instance.TryInit();
        return key != null && Instance.phrases.ContainsKey(key);
    }

    public static SystemLanguage GetCurrentLanguage()
    {
        return Instance.currentLanguage;
    }
}
