/// <summary>
/// 竞技场的每日排名宝箱框：挂在界面的宝箱节点上，由 Initialize 取得它的 UIComponents。
/// 宝箱的显示由界面的 ChestAnimation 负责。
/// </summary>
public class ArenaChestBox : CustormComponent
{
}
