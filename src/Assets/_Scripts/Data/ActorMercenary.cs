/*
 * Represents a mercenary card stack the player owns, with its level and spare card count.
 * Definitions and per-level rarity requirements (consume, cost, exchange rate) come from
 * DataHelper. CanUpgrade checks the next level's requirement and lets guild points cover missing
 * cards. CheckUpgrade also checks money. The capped and fixed variants return new copies with a
 * changed level and leave this instance unchanged.
 */
using System;
using System.Linq;

public class ActorMercenary
{
	
	public long actorId { get; set; }
	
	public int mercenaryId { get; set; }
	
	public int level { get; set; }
	
	public int amount { get; set; }

	public Mercenary GetMercenary ()
		{
				return DataHelper.GetMercenary (mercenaryId);
		}

		public MercenaryLevel GetLevel ()
		{
				return DataHelper.GetMercenaryLevel (mercenaryId, this.level);
		}

		public RarityLevel GetCurrentRarityLevel ()
		{
				return DataHelper.GetRarityLevel (GetMercenary ().rarity, this.level);
		}

		public RarityLevel GetUpgradeRequired ()
		{
				return DataHelper.GetRarityLevel (GetMercenary ().rarity, this.level + 1);
		}

		public bool CanUpgrade ()
		{
				var r = GetUpgradeRequired ();
				// A null requirement means there is no next rarity level for this mercenary, so
				// the upgrade is refused.
				if (r != null) {
						if (this.amount >= r.consume) {
								return true;
						} else {
								// Missing cards are bought with guild points. Example: consume 10,
								// amount 7 and rate 5 need (10-7)*5 = 15 points.
								int chargePoint = (r.consume - this.amount) * r.guildPointExchangeRate;
								if (GameData.actor.guildPoints >= chargePoint) {
										return true;
								} else {
										return false;
								}
						}
				} else {
						return false;
				}
		}

		public CheckResult CheckUpgrade ()
		{
				if (!CanUpgrade ()) {
						return CheckResult.FAIL ("Not enough cards or guild points.");
				}

				var r = GetUpgradeRequired ();
				if (!GameData.actor.CheckMoney (r.cost)) {
						return CheckResult.FAIL ("Not enough money.");
				}
				return CheckResult.SUCCESS;
		}

		public int CheckAllAmount ()
		{
				int caculatedAmount = this.amount;
				int mercenaryMinLevel = DataHelper.GetRarityMinLevel (this.GetMercenary ().rarity).level;
				// Adds to the held amount the consume of every rarity level from one below the
				// rarity minimum up to the current level. Example: minimum 2 and level 3 add
				// levels 1, 2 and 3.
				for (int lev=mercenaryMinLevel-1; lev<=this.level; ++lev) {
						RarityLevel nowLevel = DataHelper.GetRarityLevel (this.GetMercenary ().rarity, lev);
						caculatedAmount += nowLevel.consume;
				}
				return caculatedAmount;
		}

		public ActorMercenary CappedActorMercenary (int capLevel)
		{
				ActorMercenary capMercenary = new ActorMercenary ();
				capMercenary.actorId = this.actorId;
				capMercenary.mercenaryId = this.mercenaryId;
				capMercenary.amount = this.amount;
				// The level is lowered to capLevel only when it exceeds it.
				capMercenary.level = Math.Min (this.level, capLevel);
			return capMercenary;
		}

		public ActorMercenary FixedActorMercenary (int fixLevel)
		{
				ActorMercenary fixMercenary = new ActorMercenary ();
				fixMercenary.actorId = this.actorId;
				fixMercenary.mercenaryId = this.mercenaryId;
				fixMercenary.amount = this.amount;
				fixMercenary.level = fixLevel;
				return fixMercenary;
		}

}
