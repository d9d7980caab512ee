/// <summary>
/// 语言: one language the game offers (LanguageConfig.languages).
/// </summary>
public class Language
{
    public Language(string language, string name)
    {
        this.language = language;
        this.name = name;
    }

    /// <summary>
    /// Its code, e.g. "en-US", "zh-CN": the suffix of the config database file and the key of the texts.
    /// </summary>
    public string language { get; private set; }

    /// <summary>
    /// Its name as shown in the language list, written in that language.
    /// </summary>
    public string name { get; private set; }
}
