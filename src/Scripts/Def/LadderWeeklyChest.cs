/// <summary>
/// 公会天梯赛周奖励战绩宝箱
/// </summary>
public class LadderWeeklyChest : CModel
{
/// <summary>
/// LadderWeeklyChest的无参数构造函数。
/// </summary>
public LadderWeeklyChest()
{
}

///<summary>获取此宝箱的最度小所需积分</summary>
public int score { get; set; }
///<summary>宝箱编码</summary>
public string chestCode { get; set; }
///<summary>宝箱</summary>
public Chest chest { get { return DataHelper.GetChest(chestCode); } }
}
