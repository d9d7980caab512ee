/// <summary>
/// ActorEndlessDashboard.status: 0 a boss can be challenged, 1 a boss fight is under way (the game resumes it),
/// 2 the chapter is done and its chest waits.
/// </summary>
public enum EndlessWarStatus
{
    CHALLENGE = 0,
    BOSS_FIGHT_CHALLENGE_IN_PROGRESS = 1,
    AWARD = 2
}
