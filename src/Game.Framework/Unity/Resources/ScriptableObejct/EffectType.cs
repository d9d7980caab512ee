/// <summary>
/// How an effect is placed when it is made: which layer draws it, and whether it lies on the map.
/// </summary>
public enum EffectType
{
    None,
    FIGHT,
    MOVE,
    FIGHTEFFECT,
    TOPEFFECT,
    FightEffect_role,
    EffectSelfFight,
    EffectSelfFightUI,
    EffectSelfMap,
    EffectTargetFight,
    EffectTargetContainers,
    EffectTypeCommonEffect,
    EffectTypeCommonPkSkill,
    EffectTypeCommonPveSkill,
    EffectTypeCommonUI,
    EffectTypeUIEffect
}
