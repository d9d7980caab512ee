/*
 * Holds what a chest-opening view shows: the chest code, type, source and the cards it yields.
 * Initialize seeds the mercenary lookup, then an Update overload fills cardVos from acquisitions,
 * a plain chest or a stateful chest, or UpdateOneOfTwo fills paired card groups instead. The sort
 * methods work in place on those lists, so they need the matching update first and throw while the
 * list is still null.
 */
using System;
using System.Collections.Generic;

public class ChestVO
{
	public List<ChestCardVO> cardVos;
	public Dictionary<int, ActorMercenary> mercenaries;
	public ActorStatefulChestVO statefulChestVO;
	public List<List<ChestCardVO>> oneOfTwoCards;

	public string chestCode { get; set; }
	public string source { get; set; }
	public int chestType { get; set; }

	public ChestVO ()
	{
	}

	/// <summary>
	/// Copies every entry into a new dictionary; chestCode starts as an empty string rather than
	/// null.
	/// </summary>
	public static ChestVO Initialize(IntJsonMap<ActorMercenary> mercenaries)
	{
		var self = new ChestVO();
		self.chestCode = string.Empty;
		self.mercenaries = new Dictionary<int, ActorMercenary>();

		foreach (var item in mercenaries) {
			self.mercenaries.Add (item.Key, item.Value);
		}

		return self;
	}

	public void Update(string source, List<Acquisition> acquisitions)
	{
		this.source = source;
		this.cardVos = new List<ChestCardVO> ();

		acquisitions.ForEach( delegate(Acquisition acquisition) {
			var cardVo = ChestCardVO.TransformAcquisition( acquisition );
			this.cardVos.Add( cardVo );
		} );
	}

	public void Update(string source, ActorChest actorChest)
	{
		this.chestCode = actorChest.chestCode;
		this.chestType = actorChest.chest.type;
		this.source = source;
		this.cardVos = ChestCardVO.TransformActorChest (actorChest);
	}

	public void Update(string source, ActorStatefulChestVO actorChest)
	{
		this.chestCode = actorChest.chestCode;
		this.chestType = actorChest.chest.type;
		this.source = source;
		this.cardVos = ChestCardVO.TransformActorChest (actorChest);
		this.statefulChestVO = actorChest;
	}

	public void UpdateOneOfTwo(ActorStatefulChestVO actorChest)
	{
		this.chestCode = actorChest.chestCode;
		this.chestType = actorChest.chest.type;
		// Here source comes from the chest's animation resource instead of a caller argument.
		this.source = actorChest.chest.resource.animation;
		this.statefulChestVO = actorChest;
		this.oneOfTwoCards = ChestCardVO.TransformOneOfTwoChest (actorChest);
	}

	public List<ChestCardVO> SortCardVos ()
	{
		// Cards of type 4, the type TransformActorChest gives currencies, sort ahead of all
		// others; the rest go by ascending rarity, e.g. rarity 2 before rarity 5, and ties keep no
		// guaranteed order.
		this.cardVos.Sort ( delegate(ChestCardVO x, ChestCardVO y) {
			return x.cardType != 4 
				? (y.cardType != 4 ? x.rarity - y.rarity : 1)
				: (y.cardType != 4 ? -1 : 0);
		} );

		// 星緣英雄抽卡 cardVo 重複
		var newList = new List<ChestCardVO>();

		for (var i = 0; i < this.cardVos.Count; i++) {
			var item = this.cardVos [i];
			var repeated = newList.Find (delegate (ChestCardVO x) {
				return x.id == item.id;
			});
			// 重複則剔除
			if (repeated == null) {
				newList.Add (item);
			} else {
				// Duplicates add into the first card kept, e.g. amounts 3 and 2 for id 7 give one
				// card of amount 5.
				repeated.amount += item.amount;
			}
		}
		this.cardVos = newList;

		return this.cardVos;
	}

	public List<List<ChestCardVO>> SortOnOfTwoCardVos ()
	{
		this.oneOfTwoCards.Sort ( delegate(List<ChestCardVO> x, List<ChestCardVO> y) {
			return x[0].cardType != 4 
				? (y[0].cardType != 4 ? x[0].rarity - y[0].rarity : 1)
				: (y[0].cardType != 4 ? -1 : 0);
		} );

		return this.oneOfTwoCards;
	}

}
