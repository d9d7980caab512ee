/// <summary>
/// Chapter.type of the arena sections.
/// </summary>
public enum EnumSectionType : byte
{
    ARENA = 3,
    ARENA_STAGE7 = 8
}
