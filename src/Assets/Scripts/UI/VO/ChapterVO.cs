/*
 * Turns an actor's chapter progress into display data. Every site defined on the chapter becomes a
 * SiteVO that carries the actor's status for it, or -1 when the actor has no matching record. The
 * chapter's campaign chests and the actor's chest codes are copied alongside.
 */
using System.Collections.Generic;

public class ChapterVO {
	public ChapterVO() {
	}
	public int sn { get; set; }
	public int status { get; set; }
	public int chapterId { get; set; }
	public List<SiteVO> siteVoes { get; set; }
	public int rewardedCampaignSn { get; set; }
	public Dictionary<int, string> campaignChestCodes { get; set; }
	public List<CampaignChest> campaignChests { get; set; }


	public static ChapterVO Initialize(ActorChapter actorChapter) {
		ChapterVO vo = new ChapterVO();
		vo.sn = actorChapter.chapter.sn;
		vo.status = actorChapter.status;
		vo.siteVoes = new List<SiteVO>();
		vo.chapterId = actorChapter.chapterId;
		vo.rewardedCampaignSn = actorChapter.rewardedCampaignSn;
		Chapter chapter = actorChapter.chapter;
		Dictionary<int, ActorSite> actorSites = actorChapter.sites;
		Dictionary<int, Site> sites = chapter.sites;
		// Walks the chapter's own site definitions rather than the actor's, so sites the actor has
		// not reached still get an entry, in the order chapter.sites enumerates.
		foreach (KeyValuePair<int, Site> siteKeyPair in sites) {
			SiteVO siteVo = null;
			Site site = siteKeyPair.Value;
			ActorSite actorSite = null;
			actorSites.TryGetValue(siteKeyPair.Key, out actorSite);
			// The id check rejects an actor record stored under the same key but for a different
			// site, and treats it like a missing one.
			if (actorSite != null && site.id == actorSite.siteId) {
				siteVo = SiteVO.Initialize(site, actorSite.status);
			} else {
				siteVo = SiteVO.Initialize(site, -1);
			}

			vo.siteVoes.Add(siteVo);
		}

		vo.campaignChests = chapter.GetCampaignChests();
		// When the actor has no chest map, campaignChestCodes stays null instead of becoming an
		// empty dictionary.
		if (actorChapter.campaignChests != null) {
			Dictionary<int, string> campaignChestCodes = new Dictionary<int, string>();
			foreach (KeyValuePair<int, string> chestCode in actorChapter.campaignChests) {
				campaignChestCodes.Add(chestCode.Key, chestCode.Value);
			}
			vo.campaignChestCodes = campaignChestCodes;
		}

		return vo;
	}

	/// <summary>
	/// Performs the same copy as the chest step of Initialize as a standalone helper; null in gives
	/// null out.
	/// </summary>
	public static Dictionary<int, string> GetChestCodeDic(IntJsonMap<string> campaignChests) {
		if (campaignChests == null) {
			return null;
		}
		Dictionary<int, string> campaignChestCodes = new Dictionary<int, string>();
		foreach (KeyValuePair<int, string> chestCode in campaignChests) {
			campaignChestCodes.Add(chestCode.Key, chestCode.Value);
		}
		return campaignChestCodes;
	}
}
