/// <summary>
/// 寒冷光环 debuff
/// </summary>

public class BuffArcticAuraEnemy : BuffArcticAura
{
    public BuffArcticAuraEnemy()
    {
        // The base constructor runs first, so this code replaces "BuffArcticAura".
        buffCode = "BuffArcticAuraEnemy";
    }
}
