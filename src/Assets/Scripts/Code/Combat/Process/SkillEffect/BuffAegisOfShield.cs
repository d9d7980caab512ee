/// <summary>
/// 盾牌
/// </summary>

public class BuffAegisOfShield : BuffProcess
{
    public BuffAegisOfShield()
    {
        buffCode = "BuffAegisOfShield";
    }

    /// <summary>
    /// Each ';'-separated name in resource.animation is attached with that name as its key.
    /// Example: "a;b" gives two entries, a and b.
    /// </summary>
    public override void CreateBuff()
    {
        combatDelegate.AddBuffToRole(attack, buffCode, this);
        string[] animations = resource.animation.Split(';');
        foreach (string animation in animations)
        {
            combatDelegate.AddBuffToCombatRole(attack, animation, animation, 1);
        }
    }

    /// <summary>
    /// Splits the same string, so the keys match the ones CreateBuff added.
    /// </summary>
    public override void RemoveBuff()
    {
        combatDelegate.RemoveBuffFromRole(attack, buffCode);
        string[] animations = resource.animation.Split(';');
        foreach (string animation in animations)
        {
            combatDelegate.RemoveBuffFromCombatRole(attack, animation);
        }
    }
}
