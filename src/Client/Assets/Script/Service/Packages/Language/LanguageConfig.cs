using System.Collections.Generic;

/// <summary>
/// 语言配置: the languages the game offers and the one used when a language has no data.
/// </summary>
public class LanguageConfig
{
    public LanguageConfig()
    {
        defaultLanguage = "en-US";
        languages = new List<Language>
        {
            new Language("en-US", "English"),
            new Language("zh-CN", "简体中文"),
            new Language("zh-TW", "繁體中文"),
            new Language("de-DE", "Deutsch"),
            new Language("fr-FR", "Français"),
            new Language("ru-RU", "Русский"),
            new Language("it-IT", "Italiano"),
            new Language("es-ES", "Español"),
            new Language("pt-PT", "Português"),
            new Language("ko-KR", "한국어"),
            new Language("ja-JP", "日本語"),
            new Language("th-TH", "ไทย"),
            new Language("id-ID", "Bahasa Indonesia"),
            new Language("ar-SA", "العربية"),
            new Language("tr-TR", "Türkçe"),
        };
    }

    /// <summary>
    /// The language whose data stands in for a language without its own (DataHelper.Init).
    /// </summary>
    public string defaultLanguage { get; private set; }

    public List<Language> languages { get; private set; }
}
