/*
 * Detail view of one site for the actor. It combines static site data, the actor's status, daily
 * count and fitness cost, and the site's awards. It adds the total fitness that a multi-raid of
 * MULTI_RAID_TIMES runs would cost from the current daily count.
 */
using System.Collections.Generic;

public class SiteDetailVO {

    public SiteDetailVO() {
    }

    public int chapterId { get; set; }

    public int siteId { get; set; }

    public string siteName { get; set; }

    public string description { get; set; }

    public int chapterSN { get; set; }

    public int siteSN { get; set; }

    public int cost { get; set; }

    public int maxRounds { get; set; }

    public int status { get; set; }

    public int type { get; set; }

    public int dailyCount { get; set; }

    public int totalRaidAmount { get; set; }
    public int multiRaidTimes { get; set; }
    public int moreRaidCost { get; set; }

    public List<Award> awards { get; set; }

    /// <summary>
    /// The parent chapter supplies chapterSN. MULTI_RAID_TIMES is read from config, cast to string
    /// and parsed, so a non-numeric value throws.
    /// </summary>
    public static SiteDetailVO Initialize(ActorSite actorSite) {
       
        Chapter chapter = actorSite.site.GetBelongChapter();
        Site site = actorSite.site;
        SiteDetailVO vo = new SiteDetailVO() {
            chapterId = site.chapterId,
            siteId = actorSite.siteId,
            siteName = site.name,
            description = site.description,
            cost = actorSite.fitnessCost,
            maxRounds = site.roundLimit,
            chapterSN = chapter.sn,
            siteSN = site.sn,
            dailyCount = actorSite.dailyCount,
            multiRaidTimes = int.Parse((string)DataHelper.GetConfigValue("MULTI_RAID_TIMES")),
            moreRaidCost = GetMoreRaidFitnessCost(actorSite),
            status = actorSite.status,
            type = actorSite.site.type
        };
        vo.awards = site.GetSiteAward();
        return vo;
    }

    /// <summary>
    /// Adds site.cost for each daily count a multi-raid passes through, starting at the current
    /// one. With dailyCount 2 and MULTI_RAID_TIMES 3 it sums cost(2), cost(3) and cost(4); a
    /// setting of zero or less gives 0.
    /// </summary>
    private static int GetMoreRaidFitnessCost(ActorSite actorSite) {
        int sumCost = 0;
        int multiRaidTimes = int.Parse((string)DataHelper.GetConfigValue("MULTI_RAID_TIMES"));
        int startDailCount = actorSite.dailyCount;
        int endDailCount = startDailCount + multiRaidTimes;
        Site site = actorSite.site;
        for (; startDailCount < endDailCount; startDailCount++) {
            sumCost += site.cost(startDailCount);
        }
        return sumCost;

    }

    /// <summary>
    /// True when the stored type equals the Boss site type.
    /// </summary>
    public bool isBigSite() {
        return type == (int)a_SiteType.Boss;
    }

}
