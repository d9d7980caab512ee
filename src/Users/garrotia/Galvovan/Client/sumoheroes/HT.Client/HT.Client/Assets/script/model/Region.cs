/// <summary>
/// Region config row. Any is one shared placeholder with code "ANY", sn -1 and a localized name
/// fixed at first read.
/// </summary>
public class Region : CModel
{
    public string code { get; set; }

    public int sn { get; set; }

    public string name { get; set; }

    private static Region _any;

    public static Region Any
    {
        get
        {
            return _any ?? (_any = new Region
            {
                code = "ANY",
                name = APIGame.LOC_TEXT("GUILD_LOCATION_ANY"),
                sn = -1
            });
        }
    }
}
