/// <summary>
/// 流血
/// </summary>
public class BuffBleeding : BuffProcess
{
    public BuffBleeding()
    {
        // Starts at 0, and PlayEffect makes no SetActionCount call of its own.
        actionCount = 0;
        buffCode = "BuffBleeding";
    }

    public override void PlayEffect(CombatActionBuffVO action)
    {
        base.PlayEffect(action);
        CreateAttackSfx("turkey_attack_hurt");
        SkillBuffChanges();
    }
}
