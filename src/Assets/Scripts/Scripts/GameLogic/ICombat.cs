using UnityEngine;

/// <summary>
/// The battle scene a CombatManager plays on (CombatView): the roles and traps it creates report their loading on its object.
/// </summary>
public interface ICombat
{
    GameObject gameObject { get; }
}
