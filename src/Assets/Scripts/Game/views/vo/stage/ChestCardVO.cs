/*
 * Turns reward data into card view objects for chest screens. Cards come from single acquisitions,
 * from a chest's currencies, mercenaries and special mercenary, or from a stateful chest's
 * one-of-two entries, each filling images, amount, rarity and, for mercenaries, level and
 * next-level upgrade requirement. Mercenary level is read from the player's owned mercenary in
 * GameData.actor when present, otherwise from the mercenary's minimum level. cardType is 4 for
 * currency cards and 1 for mercenary cards.
 */
using System.Collections.Generic;

public class ChestCardVO : ICardVO
{
	public int cardType;

	public ChestCardVO () { }

	public string headerImage { get; set; }
	public string borderImage { get; set; }
	public string attackTypeImage { get; set; }
	public long amount { get; set; }
	public int level { get; set; }
	public int rarity { get; set; }
	public RarityLevel upgradeRequired { get; set; }
	public string name { get; set; }
	public int id { get; set; }
	public Resource resource { get; set; }
	/// <summary>
	/// Set only by TransformOneOfTwoChest, to the step the card belongs to; other transforms leave
	/// it at 0.
	/// </summary>
	public int stepSn { get; set; }

	public string GetHeaderImage () { return headerImage; }
	public string GetBorderImage () { return borderImage; }
	public string GetName () { return name; }

	public int GetId () { return id; }
	public int GetRarity () { return rarity; }

	public static ChestCardVO TransformAcquisition(Acquisition acquisition)
	{
		var cardVO = new ChestCardVO();
		cardVO.headerImage = acquisition.resource.icon;
		cardVO.borderImage = acquisition.border;
		cardVO.cardType = acquisition.targetType;
		cardVO.id = acquisition.targetId;
		cardVO.name = acquisition.targetName;
		cardVO.resource = acquisition.resource;
		cardVO.attackTypeImage = acquisition.attackTypeImage;
		cardVO.rarity = acquisition.rarity;
		cardVO.amount = acquisition.amount;
		// The acquisition's rarity level is the default; mercenary acquisitions overwrite it
		// below.
		cardVO.upgradeRequired = acquisition.rarityLevel;
		
		// For mercenary targets the level and upgrade requirement come from the player's owned
		// copy, so that mercenary is expected to be in GameData.actor.
		if (acquisition.targetType == 1) {
			var actorMercenary = GameData.actor.GetActorMercenary (acquisition.targetId);
			cardVO.level = actorMercenary.GetLevel().level;
			cardVO.upgradeRequired = actorMercenary.GetUpgradeRequired ();
		}

		return cardVO;
	}

	public static ChestCardVO TransformAcquisition(int mercenaryId, int amount)
	{
		var mercenary = DataHelper.GetMercenary (mercenaryId);

		var cardVO = new ChestCardVO();
		cardVO.headerImage = mercenary.resource.icon;
		cardVO.borderImage = Acquisition.GetBorder (1, mercenary.id);
		cardVO.cardType = 1;
		cardVO.id = mercenary.id;
		cardVO.name = mercenary.name;
		cardVO.resource = mercenary.resource;
		cardVO.attackTypeImage = Acquisition.GetAttackTypeImage (1, mercenary.id);
		cardVO.rarity = mercenary.rarity;
		cardVO.amount = amount;
		var actorMercenary = GameData.actor.GetActorMercenary (mercenary.id);
		cardVO.level = actorMercenary == null ? 
			DataHelper.MercenaryMinLevel(mercenary) : actorMercenary.GetLevel ().level;
		// The requirement is looked up for the next level, e.g. a level-5 card gets the rarity
		// level for level 6.
		cardVO.upgradeRequired = DataHelper.GetRarityLevel (mercenary.rarity, cardVO.level + 1);

		return cardVO;
	}

	public static List<ChestCardVO> TransformActorChest (ActorChest actorChest)
	{
		var cardVos = new List<ChestCardVO> ();

		if (actorChest.moneys != null) {
			foreach (var item in actorChest.moneys) {
				var currency = DataHelper.GetCurrency( item.Key );
				var resource = currency.resource;

				var cardVo = new ChestCardVO();
				// An empty icon falls back to the fixed "char_yeti" image; a null icon is kept as
				// is.
				cardVo.headerImage = resource.icon == string.Empty ? "char_yeti" : resource.icon;
				cardVo.borderImage = ActorChest.GetBorder (4, item.Key);
				cardVo.amount = item.Value;
				cardVo.name = currency.name;
				cardVo.cardType = 4;
				cardVo.resource = resource;
				cardVo.id = item.Key;
				cardVos.Add (cardVo);
			}
		}

		if (actorChest.mercenaries != null) {
			foreach (var item in actorChest.mercenaries) {
				var actorMercenary = GameData.actor.GetActorMercenary(item.Key);
				// The definition comes from the owned mercenary when there is one, else from
				// static data by id.
				var mercenary = actorMercenary == null ? 
					DataHelper.GetMercenary (item.Key) : actorMercenary.GetMercenary ();
				// The icon comes from ActorChest.GetResource rather than the mercenary's own
				// resource, unlike the special mercenary below.
				var resource = ActorChest.GetResource(1, item.Key);
				var level = actorMercenary == null ? 
					DataHelper.MercenaryMinLevel(mercenary) : actorMercenary.GetLevel().level;
				var upgradeRequired = DataHelper.GetRarityLevel(mercenary.rarity, level + 1);

				var cardVo = new ChestCardVO();
				cardVo.headerImage = resource.icon;
				cardVo.borderImage = ActorChest.GetBorder (1, item.Key);
				cardVo.attackTypeImage = string.Format ("icon_attack_type_{0}", mercenary.attackType);
				cardVo.amount = item.Value;
				cardVo.level = level;
				cardVo.rarity = mercenary.rarity;
				cardVo.upgradeRequired = upgradeRequired;
				cardVo.name = mercenary.name;
				cardVo.cardType = 1;
				cardVo.id = item.Key;
				cardVos.Add (cardVo);
			}
		}

		// The special mercenary is added last, after currencies and regular mercenaries, and
		// builds its border name directly from rarity.
		if (actorChest.specialMercenary != null) {
			var actorMercenary = GameData.actor.GetActorMercenary(actorChest.specialMercenary.id);
			var mercenary = actorMercenary == null ? 
				DataHelper.GetMercenary (actorChest.specialMercenary.id) : actorMercenary.GetMercenary ();
			var level = actorMercenary == null ? 
				DataHelper.MercenaryMinLevel(mercenary) : actorMercenary.GetLevel().level;
			var upgradeRequired = DataHelper.GetRarityLevel(mercenary.rarity, level + 1);

			var cardVo = new ChestCardVO();
			cardVo.headerImage = mercenary.resource.icon;
			cardVo.borderImage = string.Format ("hero_card_border_{0}", mercenary.rarity);
			cardVo.attackTypeImage = string.Format ("icon_attack_type_{0}", mercenary.attackType);
			cardVo.amount = actorChest.specialMercenary.value;
			cardVo.level = level;
			cardVo.rarity = mercenary.rarity;
			cardVo.upgradeRequired = upgradeRequired;
			cardVo.name = mercenary.name;
			cardVo.cardType = 1;
			cardVo.id = actorChest.specialMercenary.id;
			cardVos.Add (cardVo);
		}

		return cardVos;
	}

	/// <summary>
	/// Returns card groups for a one-of-two choice: each currency becomes a single-card group, and
	/// each step contributes a group of mercenary cards.
	/// </summary>
	public static List<List<ChestCardVO>> TransformOneOfTwoChest (ActorStatefulChestVO actorChest)
	{
		var allCardVos = new List<List<ChestCardVO>> ();

		if (actorChest.moneys != null) {
			foreach (var item in actorChest.moneys) {
				var cardVos = new List<ChestCardVO>();
				var currency = DataHelper.GetCurrency( item.Key );
				var resource = currency.resource;

				var cardVo = new ChestCardVO();
				cardVo.headerImage = resource.icon == string.Empty ? "char_yeti" : resource.icon;
				cardVo.borderImage = ActorChest.GetBorder (4, item.Key);
				cardVo.amount = item.Value;
				cardVo.name = currency.name;
				cardVo.cardType = 4;
				cardVo.resource = resource;
				cardVo.id = item.Key;
				cardVos.Add (cardVo);

				allCardVos.Add (cardVos);
			}
		}

		if (actorChest.steps != null) {
			foreach (var item in actorChest.steps) {
				var cardVos = new List<ChestCardVO>();
				// step 資料結構
				var stateStep = item.Value;

				//初始消耗
				if(stateStep.initialMercenaries != null && stateStep.actionTime <= 0)
				{
					foreach (var i in stateStep.initialMercenaries) 
					{
						var cardVo = TransformAcquisition (i.id, i.value);
						cardVo.stepSn = stateStep.stepSn;
						cardVos.Add (cardVo);
					}
				}
				//最後拿到的猴子
				else if (stateStep.actionTime > 0)
				{
					foreach (var i in stateStep.finalMercenaries) 
					{
						var cardVo = TransformAcquisition (i.id, i.value);
						cardVo.stepSn = stateStep.stepSn;
						cardVos.Add (cardVo);
					}
				}

				// Groups left empty, e.g. a step with no initial mercenaries and actionTime 0, are
				// dropped, so every returned group has at least one card for ChestVO's sort to
				// read.
				if (cardVos.Count != 0) {
					allCardVos.Add (cardVos);
				}
			}
		}
			
		return allCardVos;
	}
}
