/// <summary>
/// A board cell as the combat script numbers it: x = q + 2, y = 6 - r of the cell's cube coordinates (HexMap).
/// </summary>
public class ICoord
{
    public int x;
    public int y;

    public ICoord(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The number of steps between two cells; the neighbours of (x, y) are (x ± 1, y), (x, y ± 1), (x + 1, y + 1) and (x - 1, y - 1).
    /// </summary>
    public static int Distance(ICoord a, ICoord b)
    {
        int dx = a.x - b.x;
        int dy = a.y - b.y;
        return (System.Math.Abs(dx) + System.Math.Abs(dy) + System.Math.Abs(dx - dy)) / 2;
    }
}
