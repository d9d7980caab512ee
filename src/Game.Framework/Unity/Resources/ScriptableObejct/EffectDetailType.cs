/// <summary>
/// Effects that need handling of their own (a halo buff is shown by turns with the role's other halos).
/// </summary>
public enum EffectDetailType
{
    None,
    Halo
}
