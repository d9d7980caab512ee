/// <summary>
/// Player value model holding the lottery token count.
/// </summary>
public class ActorValue : Model
{
    public int lotteryToken { get; set; }
}
