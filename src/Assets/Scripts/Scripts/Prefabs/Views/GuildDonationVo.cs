/// <summary>
/// An empty data class with only a parameterless constructor and no fields.
/// </summary>
public class GuildDonationInfoVo 
{
    public GuildDonationInfoVo(){}
}
