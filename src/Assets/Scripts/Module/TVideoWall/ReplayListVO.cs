/// <summary>
/// 电视墙的战报列表
/// </summary>
public class ReplayListVO : Model
{
    public ReplayInfoVO[] replays { get; set; }
}
