/// <summary>
/// 娃娃套娃身后的BUFF
/// </summary>

public class BuffCoveredByMatryoshka : BuffProcess
{
    public BuffCoveredByMatryoshka()
    {
        buffCode = "BuffCoveredByMatryoshka";
    }

    /// <summary>
    /// Registers the buff, forces the HP/AP bar hidden, starts the shrink, and attaches the
    /// animation under buffCode, which is the key RemoveBuff uses to detach it.
    /// </summary>
    public override void CreateBuff()
    {
        combatDelegate.AddBuffToRole(attack, buffCode, this);
        combatDelegate.SetHpApProgressVisible(attack, HpApProgressState.FORCE_INVISIBLE);

        combatDelegate.DOStartSmaller(attack, 0.1f, 0.3f);

        combatDelegate.AddBuffToCombatRole(attack, buffCode, resource.animation, 10f);
    }

    /// <summary>
    /// Reverses the registration and the shrink, then plays the covered-hurt effect with this
    /// process as its owner.
    /// </summary>
    public override void RemoveBuff()
    {
        combatDelegate.RemoveBuffFromRole(attack, buffCode);
        combatDelegate.RemoveBuffFromCombatRole(attack, buffCode);
        combatDelegate.DOResetSmaller(attack, 0.5f);
        combatDelegate.CreateSkillEffect("matryoshka_buff_coverd_matryoshka_hurt", attack, this);
    }

    public override void PlayEffect(CombatActionBuffVO action)
    {
        // Set to 1 so the closing -1 returns it to 0 after the buff changes.
        actionCount = 1;
        base.PlayEffect(action);
        SkillBuffChanges();

        SetActionCount(-1, "BuffArcaneOrb over");
    }
}
