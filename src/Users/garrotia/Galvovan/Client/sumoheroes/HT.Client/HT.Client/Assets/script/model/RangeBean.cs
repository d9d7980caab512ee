/// <summary>
/// A min to max range of longs; IdRangeBean adds an id.
/// </summary>
public class RangeBean
{
    public long min { get; set; }

    public long max { get; set; }
}

public class IdRangeBean : RangeBean
{
    public int id { get; set; }
}
