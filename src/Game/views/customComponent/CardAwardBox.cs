/*
 * Fills its own transform with reward tiles cloned from a template object, and each public update
 * first destroys the earlier children. For a predefined chest it draws hero tiles when mercenaries
 * is non-null, else one gold tile when moneys is non-null, and only clears when both are null. For
 * an AwardVO it draws one gold tile showing the minimum amount, and UpdateMinePrafab shows a
 * min-max range instead. The template needs a UIComponents with texts[0] and, for the gold and
 * full hero layouts, images[0] to images[2].
 */
using System;
using UnityEngine;

namespace game.views.customComponent
{
	public class CardAwardBox : CustormComponent
	{
		public CardAwardBox ()
		{
		}

		public void UpdatePrafab (GameObject item, ActorPredefinedChestVO predefinedChestVO)
		{
			TransFormUtil.DestroyChildren (this.transform);
			if (predefinedChestVO.mercenaries != null) {
				UpdateHeros (item, predefinedChestVO);
			} else if (predefinedChestVO.moneys != null) {
				UpdateGoldCard (item, predefinedChestVO);
			}
		}

		public void UpdatePrafab(GameObject item,AwardVO awardVO)
		{
			TransFormUtil.DestroyChildren(this.transform);
			UpdateGoldCard(item,awardVO);
		}

		/// <summary>
		/// Looks up each mercenary id and drops entries with rarity 4 or a zero count before
		/// building tiles.
		/// </summary>
		void UpdateHeros(GameObject itemObj,ActorPredefinedChestVO predefinedChestVO)
		{
			var awardHeros = new System.Collections.Generic.List<HeroCardVO> ();
			foreach (var item in predefinedChestVO.mercenaries) {
				int key = item.Key;
				int value = item.Value;
				var hero = HeroCardVO.TransformMercenary2 (DataHelper.GetMercenary(key));
				hero.amount = value;
				if (hero.rarity != 4 && value != 0)
					awardHeros.Add (hero);
			}
			// Orders tiles by ascending rarity through subtraction. List.Sort is not stable, so
			// heroes of equal rarity may come out in any order.
			awardHeros.Sort (new System.Comparison<HeroCardVO> ((x,y)=>x.rarity-y.rarity));

			for (int i = 0; i < awardHeros.Count; i++) {
				var heroCardVO = awardHeros[i];
				var item = GameObject.Instantiate (itemObj,base.transform);
				item.SetActive (true);
				UIComponents uc = item.GetComponent<UIComponents> ();
				// Every tile but the last gets the full layout when there are several; a lone tile
				// gets it unless its rarity is 3. Example: with three heroes, tiles 0 and 1 are
				// full and tile 2 only sets count and border.
				if ((awardHeros.Count == 1 && heroCardVO.rarity != 3) || (i != awardHeros.Count - 1 && awardHeros.Count > 1)) {
					uc.texts [0].text = "x" + heroCardVO.amount;
					heroCardVO.SetIcon (uc.images[0]);
					UIUtils.SetSprite (uc.images [1], heroCardVO.borderImage);
					UIUtils.SetSprite (uc.images[2], heroCardVO.attackTypeImage);
				} else {
					uc.texts [0].text = "x" + heroCardVO.amount;
					UIUtils.SetSprite (uc.images [1], heroCardVO.borderImage);
				}
			}
		}

		void UpdateGoldCard(GameObject item,ActorPredefinedChestVO predefinedChestVO)
		{
			var temp = predefinedChestVO.moneys;
			int goldAmount = 0;
			// With no gold key, TryGetValue leaves goldAmount at 0, so the tile reads "+0".
			temp.TryGetValue((int)MoneyType.GOLD,out goldAmount);
			var obj = GameObject.Instantiate (item,base.transform);
			obj.SetActive (true);
			var uc = obj.GetComponent<UIComponents> ();
			uc.texts [0].text = "+" + goldAmount;
			UIUtils.SetSprite (uc.images [0], "icon_gold");
			UIUtils.SetSprite (uc.images [1], "hero_card_border_0");
			uc.images[2].gameObject.SetActive (false);
		}
		void UpdateGoldCard(GameObject item,AwardVO awardVO)
		{
			var obj = GameObject.Instantiate (item,base.transform);
			obj.SetActive (true);
			var uc = obj.GetComponent<UIComponents> ();
			uc.texts [0].text = "+" + awardVO.minMoneyCount;
			UIUtils.SetSprite (uc.images [0], "icon_gold");
			UIUtils.SetSprite (uc.images [1], "hero_card_border_0");
			uc.images [2].gameObject.SetActive (false);
		}

		public void UpdateMinePrafab (GameObject item, AwardVO awardVO)
		{
			TransFormUtil.DestroyChildren (this.transform);
			var obj = GameObject.Instantiate (item,base.transform);
			obj.SetActive (true);
			var uc = obj.GetComponent<UIComponents> ();
			// For example, minMoneyCount 100 and maxMoneyCount 250 display as "100-250".
			uc.texts [0].text = awardVO.minMoneyCount+"-"+awardVO.maxMoneyCount;
			UIUtils.SetSprite (uc.images [0], "shop_gold_1");
		}
	}
}
