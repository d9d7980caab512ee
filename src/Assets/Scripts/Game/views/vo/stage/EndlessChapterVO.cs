/*
 * Builds the view state of an endless-mode chapter, with its bosses and how many are slain. When
 * there is no actor chapter it fills sentinel values (-1 statuses, 0 ids, null bosses) instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessChapterVO
{
	public EndlessChapterVO ()
	{
	}

	public int challengedAmount { get; set; }
	public List<BossVO> bosses { get; set; }

	public int id { get; set; }			// ChapterId
	public int status { get; set; }		// Status: -1：上一章未開啟 0：關閉 1： 快結束 2： 結束了
	public int chestStatus { get; set; }		// 章節寶箱狀態
	public int chapterStatus { get; set; }		// 章節狀態
	public int siteId { get; set; }
	public int sn { get; set; }

	public static EndlessChapterVO Initialize (ActorEndlessChapter actorEndlessChapter, ActorEndlessCombat combat, int status)
	{
		var self = new EndlessChapterVO();

		if (actorEndlessChapter != null) {
			var actorChapter = actorEndlessChapter.actorChapter;
			
			self.status = status;
			// The chest status takes the same value as the passed-in status.
			self.chestStatus = status;
			self.chapterStatus = actorChapter == null ? -1 : actorChapter.status;
			self.sn = actorChapter == null ? 0 : actorChapter.chapter.sn;

			self.siteId = actorEndlessChapter.siteId;
			self.id = actorEndlessChapter.chapterId;
			
			var bosses = new List<BossVO>();
			var monsters = actorEndlessChapter.GetBosses ();
			foreach (var monster in monsters) {
				var bossVO = BossVO.Initialize (actorEndlessChapter.siteId, monster);
				
				// Combat results only apply when the given combat is at this chapter's site;
				// otherwise bosses keep BossVO's default hp.
				if (combat != null && combat.siteId == actorEndlessChapter.siteId) {
					var crfstatus = combat.GetRoleFinalStatus (monster.id);
					if (crfstatus != null) {
						bossVO.UpdateHp (crfstatus.hp);
						// A boss with hp at or below 0 counts as challenged, e.g. two slain of
						// three bosses gives challengedAmount 2.
						if (crfstatus.hp <= 0) {
							self.challengedAmount += 1;
						}
					} else {
						bossVO.UpdateHp (10000);
					}
				}
				bosses.Add (bossVO);
			}
			self.bosses = bosses;
		} else {
			self.challengedAmount = 0;
			self.id = 0;
			self.status = -1;
			self.chapterStatus = -1;
			self.siteId = 0;
			self.sn = 0;
			self.bosses = null;
			self.chestStatus = -1;
		}

		return self;
	}
}
