/// <summary>
/// Adds up the positive site statuses over chapters from DataHelper.GetChapters(1) whose chapter
/// status is 0 or more, and compares the total with args[1] using args[0]. For example, site
/// statuses 3, 2, 0 and -1 give a total of 5.
/// </summary>
class CheckStoryStar : Checker
{
    public static string name = "check_story_star";

    public override bool Check(string[] args, object data)
    {
        int total = 0;
        var chapters = DataHelper.GetChapters(1);
        foreach (var chapterPair in chapters)
        {
            var chapter = chapterPair.Value;
            if (GameData.actor.GetActorChapterStatus(chapter.id) >= 0)
            {
                foreach (var sitePair in chapter.sites)
                {
                    var site = sitePair.Value;
                    var star = GameData.actor.GetActorSiteStatus(site.id);
                    if (star > 0)
                    {
                        total += star;
                    }
                }
            }
        }

        string CompareSymbol = args[0];
        int totalStar = Utils.CheckInt(args[1]);
        return Compare(total, totalStar, CompareSymbol);
    }
}
