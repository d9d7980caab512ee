/// <summary>
/// Which way a role must face for an effect to show. Other values than EffectDirectionAll are the
/// RoleDirection the effect shows for (EffectController compares them as bytes).
/// </summary>
public enum EffectDirection
{
    EffectDirectionAll
}
