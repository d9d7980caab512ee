/*
 * Lays out up to three promotion chests side by side. InitComponent takes the first three
 * UIComponents objects as slots, and UpdatePrafab binds one ShopPromotionSpecialVO per slot
 * through a Promotion3ChestItem. Clicks from any slot are forwarded to OnPromotionChestCardClick.
 * PromotionToGrey reaches into the slots by promotion id to change whether a promotion can be
 * bought.
 */
using System;
using System.Collections.Generic;
using gameObjectFactory;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using StringBuilder = System.Text.StringBuilder;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine;
using Font = UnityEngine.Font;
using GameObject = UnityEngine.GameObject;
    public class ComparePromotionChest : CustormComponent
    {
        private List<GameObject> roots;
        private List<ShopPromotionSpecialVO> _compariShopPromotions;
        private int pCount = 3;
        private float itemWidth;
        private float layoutSpace = 10;

        public Action<ShopPromotionSpecialVO> OnPromotionChestCardClick;

        public ComparePromotionChest()
            : base()
        {

        }

		protected override void InitComponent()
		{
			// The slot order here is the order in which promotions are assigned in UpdatePrafab.
			roots = new List<GameObject>{ uiComponents.objs [0], uiComponents.objs [1], uiComponents.objs [2] };

        }

        public void InitPromotionBg()
        {

        }
        public void OnItemClick(ShopPromotionSpecialVO vo)
        {
            if (OnPromotionChestCardClick != null)
            {
                OnPromotionChestCardClick(vo);
            }
        }

        public virtual void UpdatePrafab(List<ShopPromotionSpecialVO> compariShopPromotions)
        {
            _compariShopPromotions = compariShopPromotions;
            // Slots beyond the list's length are hidden, and promotions beyond the third are not
            // shown; for example, two promotions fill slots 0 and 1 and hide slot 2.
            for (int i = 0; i < roots.Count; i++)
            {
                GameObject obj = roots[i];
                if (i >= _compariShopPromotions.Count)
                {
                    obj.SetActive(false);
                    continue;
                }

                obj.SetActive(true);
                Promotion3ChestItem promotion3ChestItem = obj.GetComponent<Promotion3ChestItem>();
                // The item is added and wired only on first use, so later calls reuse it and the
                // click callback is not attached twice.
                if (promotion3ChestItem == null)
                {
                    promotion3ChestItem = obj.AddComponent<Promotion3ChestItem>();
                    promotion3ChestItem.Initialize();
                    promotion3ChestItem.clickCallback = OnItemClick;
                }
                promotion3ChestItem.UpdatePrafab(compariShopPromotions[i]);
            }
        }

        public void PromotionToGrey(int promotionId,bool grey)
        {
            foreach (var obj in roots)
            {
                Promotion3ChestItem item = obj.GetComponent<Promotion3ChestItem>();
                // Every slot with a matching id is updated, not just the first.
                if (item != null && item.promotionId == promotionId) {
                    item.UpdateGreyObj(grey);
                }
            }

        }
    }
