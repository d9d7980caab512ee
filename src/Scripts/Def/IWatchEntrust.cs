/// <summary>
/// Flattens an ActorEntrustTaskVO into plain values through InitFromTask; a new instance starts
/// with the free status constant.
/// </summary>
public class IWatchEntrust
{
///<summary>派遣货币图片，Iwatch不支持asset加载，需要将图片名传给watch</summary>
public string currencyImage;
///<summary>派遣货币数量</summary>
public int currencyAmount;
/// <summary>
/// IWatchEntrust的无参数构造函数。
/// </summary>
public IWatchEntrust()
{
this.status = GameConstant.ENTRUST_WORK_STATUS_FREE;
}

///<summary>槽位</summary>
public int slot { get; set; }
///<summary>状态</summary>
public int status { get; set; }
///<summary>接受时间</summary>
public long acceptTime { get; set; }
///<summary>持续时间</summary>
public int duration { get; set; }
///<summary>名称</summary>
public string name { get; set; }
///<summary>报酬等级</summary>
public int rewardRarity { get; set; }
///<summary>报酬数量</summary>
public int rewardAmount { get; set; }
/// <summary>
/// 通过任务初始化IWatchEntrust对象
/// </summary>
/// <param name="task">任务</param>
public void InitFromTask(ActorEntrustTaskVO task)
{
this.slot = task.slot;
this.acceptTime = task.acceptTime;
// Remaining seconds: acceptTime plus task duration minus server milliseconds, cast to int, then
// divided by 1000. A task accepted at 10,000 ms with duration 60,000, read at 40,000 ms, gives 30;
// an expired task goes negative.
this.duration = (int)(task.acceptTime + task.task.duration - TimeUtil.ServerMilliseconds) / 1000;
this.name = DataHelper.GetEntrustTaskName(task.task.nameSn).name;
this.currencyImage = task.task.money.currency.resource.icon;
this.currencyAmount = task.task.money.amount;
this.rewardRarity = task.task.reward.rarity;
this.rewardAmount = task.task.reward.amount;
}
}
