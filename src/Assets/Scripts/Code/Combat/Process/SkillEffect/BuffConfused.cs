/// <summary>
/// 迷惑 检查效果添加的信息 ： ！驾驭是跳转到该技能执行
/// </summary>

public class BuffConfused : BuffProcess
{
    public BuffConfused()
    {
        // Only sets buffCode. All behaviour comes from BuffProcess unchanged.
        buffCode = "BuffConfused";
    }
}
