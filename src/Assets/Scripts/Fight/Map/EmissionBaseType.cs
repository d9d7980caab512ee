/// <summary>
/// The look of a beam between roles (EmissionBase): a lightning bolt, a chain, a love chain or a laser.
/// </summary>
public enum EmissionBaseType
{
    lighting,
    chain,
    chainLove,
    laser
}
