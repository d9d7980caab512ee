/// <summary>
/// 金点动画
/// </summary>
public class BuffArcaneOrb : BuffProcess
{
    public BuffArcaneOrb()
    {
        buffCode = "BuffArcaneOrb";
    }

    /// <summary>
    /// 目前服务器计算中，该效果只是直接影响伤血
    /// </summary>
    /// <param name="action"></param>
    public override void PlayEffect(CombatActionBuffVO action)
    {
        // Set to 1 so the closing SetActionCount(-1) returns it to 0 once hurt, strike and buff
        // changes have run.
        actionCount = 1;
        base.PlayEffect(action);
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
        SkillBuffChanges();

        SetActionCount(-1,"BuffArcaneOrb over");
    }
}
