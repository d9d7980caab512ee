/// <summary>
/// 领取积分赛宝箱
/// </summary>
public class ClaimPvpEventBonusResultVO : Model
{
	public ClaimPvpEventBonusResultVO ()
	{
	}

    /// <summary>
    /// 更改后的积分赛积分数
    /// </summary>
    /// <value>The actor event.</value>
    public ActorPvpEventVO actorEvent {
		get;
		set;
	}

	/// <summary>
	/// 解锁的宝箱
	/// </summary>
	/// <value>The chest.</value>
	public ActorChest chest {
		// Arrives in the same reply as actorEvent.
		get;
		set;
	}
}
