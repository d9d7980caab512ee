/// <summary>
/// The endless-war status (ActorEndlessDashboard.status, copied to EndlessChapterVO.status) as the battle button
/// reads it: -1 no chapter (locked), 0 attack, 2 done with its chest to claim, 3 done and the chest claimed.
/// </summary>
public enum DegreeBtnState
{
    LOCKED = -1,
    ATTACT = 0,
    FINISH_HAS_CHEST = 2,
    FINISH_NO_CHEST = 3
}
