/// <summary>
/// Compares the actor's status for chapter args[0] with args[2] using args[1]; int.Parse throws on
/// non-numeric ids or targets.
/// </summary>
class CheckActorChapterStatus : Checker
{
    public static string name = "check_actor_chapter_status";

    public override bool Check(string[] args, object data)
    {
        int chapterId = int.Parse(args[0]);
        string CompareSymbol = args[1];
        int status = int.Parse(args[2]);
        int actorStatus = GameData.actor.GetActorChapterStatus(chapterId);
        return Compare(actorStatus, status, CompareSymbol);
    }
}
