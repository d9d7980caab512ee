/// <summary>
/// Holds tile coordinates x and y plus a t value.
/// </summary>
public class CombatActivityTileVO
{

    public CombatActivityTileVO()
    {
    }

    public int x { get; set; }
    public int y { get; set; }
    public int t { get; set; }

}
