/// <summary>
/// 埋伏 
/// </summary>

public class BuffAmbush : BuffProcess
{
    public BuffAmbush()
    {
        buffCode = "BuffAmbush";
    }

    /// <summary>
    /// Registers the buff, then attaches one combat-role animation for each ';'-separated entry of
    /// resource.animation, keyed by the entry itself.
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
    /// Uses the same split as CreateBuff so that every attached key is removed.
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
