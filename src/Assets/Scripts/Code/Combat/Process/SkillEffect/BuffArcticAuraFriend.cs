/// <summary>
/// 寒冷光环 buff
/// </summary>

public class BuffArcticAuraFriend : BuffArcticAura
{
    public BuffArcticAuraFriend()
    {
        // The base constructor runs first, so this code replaces "BuffArcticAura".
        buffCode = "BuffArcticAuraFriend";
    }
}
