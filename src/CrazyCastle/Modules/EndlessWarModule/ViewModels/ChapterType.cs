/// <summary>
/// Chapter.type of the config data.
/// </summary>
public enum ChapterType
{
    ENDLESS = 4
}
