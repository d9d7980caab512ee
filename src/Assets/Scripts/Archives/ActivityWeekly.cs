/*
 * Holds the current weekly event state in static fields. InitMode picks a data type by the mode
 * string, decodes the JSON parameters into a ModeCap or ModeLegend, stores it in activityMode and
 * turns activity on. Readers must cast activityMode to the type matching the mode.
 */
using System.Collections.Generic;

public static class ActivityWeekly
{
    //是否是周活动
    public static bool activity;
    //活动模式
    public static string creditMode;
    //活动模式的具体内容
    public static object activityMode;
    //活动id
    public static int eventId;

    //初始化      
    public static void InitMode(string cMode, string _params)
    {
        // Only "capNewMonster" and "randomDeck" are handled. Any other mode leaves activity and
        // activityMode as they were, including values from an earlier call. creditMode and eventId
        // are never set here.
        if (cMode == "capNewMonster")
        {
            activityMode = JSON.Decode<ModeCap>(_params);
            activity = true;
        }

        else if (cMode == "randomDeck")
        {
            activityMode = JSON.Decode<ModeLegend>(_params);
            activity = true;
        }
        
    }
}

//周活动下怪兽争霸赛数据类型声明
public class ModeCap
{
    //怪兽人数限制:cap
    public int cap { get; set; }
    //怪兽id列表:monsterIds
    public List<int> monsterIds { get; set; }
    //随机怪兽:fixed
    public int @fixed { get; set; }
    //怪兽固定随机库:fixedMonsterIds
    public List<int> fixedMonsterIds { get; set; }
    //queueCode密码:password
    public string password { get; set; }
    //陷阱:trap
    public bool trap { get; set; }
}

//周活动下Legend赛数据类型声明
public class ModeLegend
{
    //随机卡组:fixed
    public int @fixed { get; set; }
    //禁用的稀有度列表:initRarities
    public List<int> initRarities { get; set; }
    //获胜奖励:winRewards
    public int winRewards { get; set; }
    //失败奖励:loseRewards
    public int loseRewards { get; set; }
    //获胜奖励稀有度概率:winRewardsRarities
    public List<List<int>> winRewardsRarities { get; set; }
    //失败奖励稀有度概率:loseRewardsRarities
    public List<List<int>> loseRewardsRarities { get; set; }
    //随机卡组权重表:randomDeckWeightTableCode
    public string randomDeckWeightTableCode { get; set; }
}
