/// <summary>
/// A chest of a PvP event and the credit the player needs to win it.
/// </summary>
public class PvpEventChest
{
    public int credit { get; set; }

    public Chest chest { get; set; }
}
