using UnityEngine.UI;

/// <summary>
/// The game's toggle (the prefabs' switch, beside UIButton and UIText): a Unity toggle.
/// </summary>
public class UIToggle : Toggle
{
}
