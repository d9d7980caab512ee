/// <summary>
/// Hittable target entry with x, y and a t value.
/// </summary>
public class CombatHittableTargetsEntryVO
{

    public int x;
    public int y;
    public int t;

    public CombatHittableTargetsEntryVO()
    {
    }

}
