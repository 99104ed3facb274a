using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Switches the renderer's fonts to a language and gives the app's own texts in it. The texts come
/// from StreamingAssets/Strings/strings_{code}.txt, one "$key&lt;TAB&gt;text" line each; a language
/// without a file uses the English one.
/// </summary>
public class FontConfigManager : ManagerSingleton<FontConfigManager>
{
    private const string STRINGS_FILE_FORMAT = "Strings/strings_{0}.txt";

    [SerializeField]
    protected List<FontConfig> _fontConfigs = new List<FontConfig>();

    private Dictionary<string, LocalizedStringEntry> _strings = new Dictionary<string, LocalizedStringEntry>();

    public eLanguage CurrentLanguage { get; private set; }

    public FontConfigManager()
    {
    }

    protected internal FontConfigManager(UIntPtr dummy)
    {
    }

    protected override void Init()
    {
        SetLanguage(eLanguage.SystemLanguage);
    }

    public void SetLanguage(eLanguage language)
    {
        CurrentLanguage = language;
        FontConfig config = _fontConfigs.Find(c => c.LanguageCode == language.Code);
        Scaleform.SFCamera camera = UnityEngine.Object.FindObjectOfType(typeof(Scaleform.SFCamera)) as Scaleform.SFCamera;
        if (config != null && camera != null)
        {
            camera.GetSFManager().LoadFontConfig(config.FontConfigPath);
        }
        LoadStrings(language);
    }

    /// <summary>
    /// The text of a "$key" in the current language, or the key itself when there is none.
    /// </summary>
    public string GetText(string key)
    {
        LocalizedStringEntry entry;
        return _strings.TryGetValue(key, out entry) ? entry.Text : key;
    }

    private void LoadStrings(eLanguage language)
    {
        string path = Path.Combine(Application.streamingAssetsPath, string.Format(STRINGS_FILE_FORMAT, language.Code));
        if (!File.Exists(path))
        {
            path = Path.Combine(Application.streamingAssetsPath, string.Format(STRINGS_FILE_FORMAT, eLanguage.English.Code));
        }
        _strings = new Dictionary<string, LocalizedStringEntry>();
        if (!File.Exists(path))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            int tab = line.IndexOf('\t');
            if (tab > 0)
            {
                LocalizedStringEntry entry = new LocalizedStringEntry { Key = line.Substring(0, tab), Text = line.Substring(tab + 1) };
                _strings[entry.Key] = entry;
            }
        }
    }
}
