/// <summary>
/// 对手的一个英雄，以及是否被禁用（BAN）
/// </summary>
public class RaceMercenaryVO
{
    public EnemyVO enemyVo { get; set; }
    public bool disable { get; set; }
}
