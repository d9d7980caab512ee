/// <summary>
/// 魅影
/// </summary>
public class BuffCharmer : BuffProcess
{
    /// <summary>
    /// Sets no buffCode, and CreateBuff and RemoveBuff are empty, so no buff is attached to or
    /// removed from the role.
    /// </summary>
    public BuffCharmer()
    {
    }

    public override void CreateBuff()
    {
    }

    public override void RemoveBuff()
    {
    }

    /// <summary>
    /// 魅影技能调用方法
    /// </summary>
    /// <param name="action"></param>
    public override void PlayEffect(CombatActionBuffVO action)
    {
        base.PlayEffect(action);
        DamageTransfer();
    }

    /// <summary>
    /// Fires one arrow per taker, from the attacker to that taker, with this process receiving the
    /// end callback.
    /// </summary>
    public void DamageTransfer()
    {
        foreach (var data in effectTakers)
        {
            combatDelegate.CreateArrow("cupid_skill_fallinlove_arrow",
                                        attack, 
                                        attack,
                                        data.takerId, 
                                        10, 
                                        30, 
                                        "middle_center_point", 
                                        "middle_center_point", 
                                        true, 
                                        this, 
                                        1);
        }
    }

    /// <summary>
    /// Runs for each finished arrow: plays the hurt attack effect, applies buff changes, and
    /// releases one count unit, so three takers release three units.
    /// </summary>
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx("cupid_skill_2_hurt");
        SkillBuffChanges();
        SetActionCount(-1, "心运行完毕");
    }
}
