/// <summary>
/// Counts sites with status above 0 in each chapter with id 1101 through 1499 whose chapter status
/// is 0 or more. It then compares that count with args[1] using the symbol in args[0]; args are
/// read only after the scan.
/// </summary>
class CheckCrossTwelveAdvanceMonster : Checker
{
    public static string name = "check_cross_twelve_advance_monster";
    
    public override bool Check(string[] args, object data)
    {
        int total = 0;
        for (int chapterId = 1101; chapterId < 1500; ++chapterId)
        {
            if (GameData.actor.GetActorChapterStatus(chapterId) >= 0)
            {
                var chapter = DataHelper.GetChapter(chapterId);
                foreach (var item in chapter.sites)
                {
                    if (GameData.actor.GetActorSiteStatus(item.Value.id) > 0)
                    {
                        total++;
                    }
                }
            }
        }
        string CompareSymbol = args[0];
        int totalCross = int.Parse(args[1]);
        return Compare(total, totalCross, CompareSymbol);
    }
}
