/// <summary>
/// Plain string trio of category, name and rule, with no logic.
/// </summary>
public class PvpEventCategoryVO : Model
{
    public string category { get; set; }

    public string name { get; set; }

    public string rule { get; set; }
}
