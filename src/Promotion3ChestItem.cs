/*
 * Renders one shop promotion chest card and reports clicks on it. InitComponent maps the
 * UIComponents texts, images and objects by index, and limits a render camera to the FontUI layer.
 * UpdatePrafab binds a ShopPromotionSpecialVO, switches between purchasable and non-purchasable
 * visuals, and paints the special mercenary's head and border onto each card child. The VO's
 * purchasable flag is shared state: UpdateGreyObj writes it and the click handler reads it.
 * CreateChest loads a chest model asynchronously onto the camera's layer.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using gameObjectFactory;
using System.Collections;
using Camera = UnityEngine.Camera;
using LayerMask = UnityEngine.LayerMask;
using Math = System.Math;
using Random = UnityEngine.Random;
    public class Promotion3ChestItem : CustormComponent
    {
        private Image _promotionBg;
        private Image _promotionImage;
        private Image _bottomImage;
        private UIText _countText;
        private UIText _overflowText;
        private UIText _chestName;
        private IconText _costText;
        private GameObject _purchasableObj;
        private GameObject _cards;
        private GameObject _chestPos;
        private ChestAnimationController _chestAC;
        private ShopPromotionSpecialVO _compariShopPromotion;
        private bool createRunning;

        public int promotionId
        {
            // 0 stands for no bound promotion.
            get { return _compariShopPromotion != null? _compariShopPromotion.promotion.id : 0; }
        }

        public Action<ShopPromotionSpecialVO> clickCallback;
        private Camera _rtCamera;

        protected override void InitComponent()
        {
            _countText = uiComponents.texts[0] as UIText;
            _costText = uiComponents.texts[1] as IconText;
            _costText.StyleType = UITextStyleType.Button1;
            _overflowText = uiComponents.texts[2] as UIText;
            _chestName = uiComponents.texts[3] as UIText;
            _promotionBg = uiComponents.images[0];
            _promotionImage = uiComponents.images[1];
            _bottomImage = uiComponents.images[2];
            _purchasableObj = uiComponents.objs[0];
            _cards = uiComponents.objs[1];
            _rtCamera = uiComponents.objs[2].GetComponent<Camera>();
            // Math.Pow(2, layer) turns the layer index into its single bit; layer 8, for example,
            // gives 256, so this camera renders only FontUI objects.
            _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));
            _chestPos = uiComponents.objs[2].GetComponent<UIComponents>().objs[0];

            UIEventTriggerInScrollRect.Get(this).onClick = delegate(GameObject go) {
                // A non-purchasable promotion shows a short toast and never reaches clickCallback.
                // Before UpdatePrafab, the click does nothing.
                if (_compariShopPromotion != null && !_compariShopPromotion.purchasable)
                {
                    global::Toast.Show(APIGame.LOC_TEXT("SHOP_TEXT_51"), 0.8f, UITextStyleType.Button1);
                    return;
                }
                if (clickCallback != null && _compariShopPromotion != null && _compariShopPromotion.purchasable)
                    clickCallback(_compariShopPromotion);
            };
        }

        public virtual void UpdatePrafab(ShopPromotionSpecialVO promotionSpecial)
        {
            _compariShopPromotion = promotionSpecial;

            UIUtils.SetSprite(_promotionBg, promotionSpecial.promotion.resource.icon);
            UIUtils.SetSprite(_promotionImage, promotionSpecial.promotion.resource.tinyIcon);

            // Purchasable cards show the full icon, the purchasable object and the bottom image;
            // otherwise only the tiny icon is shown.
            _promotionBg.gameObject.SetActive(promotionSpecial.purchasable);
            _promotionImage.gameObject.SetActive(!promotionSpecial.purchasable);

            _purchasableObj.SetActive(promotionSpecial.purchasable);
            _bottomImage.gameObject.SetActive(promotionSpecial.purchasable);

            // Non-IAP promotions with a zero money amount show the SHOP_TEXT_52 text instead of
            // their cost text.
            if (promotionSpecial.priceType != "iap" && promotionSpecial.money.amount == 0)
            {
                _costText.text = APIGame.LOC_TEXT("SHOP_TEXT_52");
            }
            else
            {
                _costText.text = promotionSpecial.costText;
            }

            Mercenary mercenaryDO = DataHelper.GetMercenary(_compariShopPromotion.promotion.chest.specialMercenary);
            StaticalCardVO formationHeroCardVO = StaticalCardVO.Initialize(mercenaryDO);

            // Shows the maximum special mercenary amount, so a max of 5 gives "x5".
            _countText.text = "x" + _compariShopPromotion.promotion.chest.specialMercenaryAmount.max;
            _chestName.text = promotionSpecial.promotion.name;

            // Turns literal backslash-n sequences from the data into real line breaks.
            _overflowText.text = promotionSpecial.promotion.misc.Replace("\\n", "\n");

            // Every child under _cards gets the same mercenary header and border images.
            foreach (Transform t in TransFormUtil.GetChildren(_cards.transform))
            {
                UIUtils.SetSprite(t.gameObject.GetComponent<UIComponents>().images[0], formationHeroCardVO.headerImage);
                UIUtils.SetSprite(t.gameObject.GetComponent<UIComponents>().images[1], formationHeroCardVO.borderImage);
            }
        }

        private void CreateChest(string chestName)
        {
            var callback = new Action<GameObject>(
                obj =>
                {
                    // The factory calls back later. If a chest is already attached by then, the
                    // newly created object is destroyed so only one chest stays.
                    if (_chestAC != null && _chestAC.gameObject != null)
                    {
                        GameObject.Destroy(obj);
                        return;
                    }
                    obj.transform.SetParent(_chestPos.transform, false);
                    // Moving the chest onto FontUI puts it on the layer the render camera was
                    // limited to in InitComponent.
                    obj.SetTransforLayer("FontUI",true);
                    Animator chestAnimtor = obj.GetComponent<Animator>();

                    _chestAC = obj.AddComponent<ChestAnimationController>();
                    _chestAC.animator = chestAnimtor;
                    Game.Mono.StartCoroutine(NexFrame());
                }
            );
            GameObjectFactory.Instance.GetGameObject(chestName, callback);
        }

        public void UpdateGreyObj(bool isGrey)
        {
            // Only the flag changes here. Visuals update on the next UpdatePrafab, while clicks
            // see the change at once. A promotion must already be bound.
            _compariShopPromotion.purchasable = !isGrey;
        }

        private IEnumerator NexFrame() {
            // Waits half a second before setting the stand state, and skips it if no controller
            // exists.
            yield return new WaitForSeconds(0.5f);
            if (_chestAC != null)
                _chestAC.ChestState = ChestState.stand;
        }
    }
