using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 语言管理: the current language (kept in PlayerPrefs, chosen in ChooseLanguageView) and its texts,
/// which APIGame.LOC_TEXT looks up.
/// </summary>
public class LanguageManager
{
    private const string PREFS_KEY_LANGUAGE = "PREFS_KEY_LANGUAGE";

    // Languages whose words run longer than English: their texts get the smaller font size fix.
    private static readonly string[] FIX_FONT_SIZE_LANGUAGES = { "de-DE", "fr-FR", "ru-RU", "it-IT", "es-ES", "pt-PT", "tr-TR" };

    private string _language;
    private Dictionary<string, LocalText> _localTexts = new Dictionary<string, LocalText>();

    public LanguageManager()
    {
        config = new LanguageConfig();
        var saved = PlayerPrefs.GetString(PREFS_KEY_LANGUAGE, string.Empty);
        _language = IsSupported(saved) ? saved : config.defaultLanguage;
    }

    public LanguageConfig config { get; private set; }

    /// <summary>
    /// The current language; a new one is saved and used from the next start (its data is loaded then).
    /// </summary>
    public string language
    {
        get
        {
            return _language;
        }
        set
        {
            _language = value;
            PlayerPrefs.SetString(PREFS_KEY_LANGUAGE, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Installs the texts of the current language (DataHelper.GetLocalTexts()).
    /// </summary>
    public void SetLocalizationData(Dictionary<string, LocalText> localTexts)
    {
        _localTexts = localTexts ?? new Dictionary<string, LocalText>();
    }

    /// <summary>
    /// The text of the key, or null when there is none.
    /// </summary>
    public string GetText(string key)
    {
        LocalText localText;
        if (key == null || !_localTexts.TryGetValue(key, out localText) || localText == null)
        {
            return null;
        }
        return localText.text;
    }

    /// <summary>
    /// Chinese text needs its line breaking fixed (UIText.fixChinese).
    /// </summary>
    public bool ShouldFixChinese()
    {
        return _language == "zh-CN" || _language == "zh-TW";
    }

    /// <summary>
    /// Text in a language with long words needs its font size fixed (UIText.fontSizeFix).
    /// </summary>
    public bool ShouldFixFontSize()
    {
        return System.Array.IndexOf(FIX_FONT_SIZE_LANGUAGES, _language) >= 0;
    }

    private bool IsSupported(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return false;
        }
        foreach (var item in config.languages)
        {
            if (item.language == code)
            {
                return true;
            }
        }
        return false;
    }
}
