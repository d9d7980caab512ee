/*
 * Shows a predefined chest with its reward card, a line at the bottom giving a chance, and a 3D
 * chest model drawn by a separate render camera. Init maps the inspector-supplied component lists
 * to fields and sets the fixed labels. RefreshData stores the chest data. OnEnter then fills in
 * the card, the chance line and the chest model from that stored data, so RefreshData must have
 * supplied a chest first. The chest model is moved onto the FontUI layer, which is the only layer
 * the render camera draws.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PredefinedChestView : MiddleDialog
{
        public const string UI_RES_NAME = "PredefinedChestPanel";


        public ActorPredefinedChestVO _predefinedChestVO;

        Button _closeBtn;
        Button _infoButton;

        UIText _awardedText;
        UIText _bottomText;

        Image _awardImage;
        Image _orangeLight;
        Image _bottomImage;

        GameObject _chestBox;
        GameObject _chestCard;
        GameObject _cardItem;

        Camera _rtCamera;

        GameObject _chestPos;

        ChestAnimationController _chestAC;

        game.views.customComponent.CardAwardBox _cardAwardBox;

        string _chestName;

        public override void Init()
        {
                base.Init();
                InitComponent();
                _awardedText.text = APIGame.LOC_TEXT("OPEN_CHEST_008");
                _bottomText.text = APIGame.LOC_TEXT("OPEN_CHEST_007");
        }

        void InitComponent()
        {
                _infoButton = uiComponents.buttons[0];
                _closeBtn = uiComponents.buttons[1];

                _awardedText = (UIText)uiComponents.texts[0];
                _bottomText = (UIText)uiComponents.texts[1];

                _awardImage = uiComponents.images[0];
                _orangeLight = uiComponents.images[1];
                _bottomImage = uiComponents.images[2];

                _chestBox = uiComponents.objs[0];
                _rtCamera = uiComponents.objs[1].GetComponent<Camera>();
                _chestPos = uiComponents.objs[4];
                // The mask is 2 raised to the FontUI layer index, which is the same bit as 1 <<
                // layer, so this camera renders only objects on that layer. If the layer name does
                // not exist, NameToLayer returns -1 and the cast mask becomes 0.
                _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));

                _chestCard = uiComponents.objs[2];
                // CardAwardBox is added at runtime. UpdateCard later passes it the card item and
                // the chest data.
                _cardAwardBox = _chestCard.AddComponent<game.views.customComponent.CardAwardBox>();
                _cardItem = uiComponents.objs[3];
                // The card item is moved from under the chest card object to this view's root and
                // stays hidden.
                _cardItem.transform.SetParent(this.transform);
                _cardItem.SetActive(false);

        }

        public override void RefreshData(object data)
        {
                base.RefreshData(data);
                // A null argument keeps the chest data stored earlier. An object of another type
                // is stored as null through the as cast.
                if (data == null)
                {
                        return;
                }
                _predefinedChestVO = data as ActorPredefinedChestVO;
        }

        public override void OnEnter()
        {
                base.OnEnter();
                UpdateCard();
                UpdateChanceToGet();
                ChangeChestAnimation();
        }

        // 更新卡片
        void UpdateCard()
        {
                _cardAwardBox.UpdatePrafab(_cardItem, _predefinedChestVO);
        }

        // 更新获得奖励的几率
        void UpdateChanceToGet()
        {
                // The bar and the light are reset on every entry, because the view can be entered
                // again with other chest data.
                _bottomImage.gameObject.SetActive(true);
                _orangeLight.gameObject.SetActive(false);
                // The legendary chance is checked first, so it wins when both are set. With
                // legendaryChance 5 and bonusChance 10, the text shows 5 with the card sprite and
                // the orange light on. The bottom bar is hidden only when both chances are zero.
                if (_predefinedChestVO.chest.legendaryChance > 0)
                {
                        _bottomText.text = APIGame.LOC_TEXT("OPEN_CHEST_007", _predefinedChestVO.chest.legendaryChance);
                        UIUtils.SetSprite(_awardImage, "arena_card_4");
                        _orangeLight.gameObject.SetActive(true);
                }
                else if (_predefinedChestVO.chest.bonusChance > 0f)
                {
                        _bottomText.text = APIGame.LOC_TEXT("OPEN_CHEST_007", _predefinedChestVO.chest.bonusChance);
                        UIUtils.SetSprite(_awardImage, "tiny_icon_crystal");
                }
                else
                {
                        _bottomImage.gameObject.SetActive(false);
                }
        }

        void ChangeChestAnimation()
        {
                // A model left from an earlier entry is destroyed so that models do not pile up
                // under the chest position.
                if (_chestAC != null)
                {
                        UnityEngine.Object.Destroy(_chestAC.gameObject);
                }
                _chestName = _predefinedChestVO.chest.resource.animation;
                // The callback parents the loaded object under the chest position while keeping
                // its local transform. It moves the object and its children onto FontUI so the
                // render camera sees them, and wraps the object's Animator in a
                // ChestAnimationController that starts idle.
                Action<GameObject> createChestCb = (obj) =>
                {
                        obj.transform.SetParent(_chestPos.transform, false);
                        TransfromUtils.SetTransforLayer(obj, "FontUI", true);
                        var _animator = obj.GetComponent<Animator>();
                        _chestAC = obj.AddComponent<ChestAnimationController>();
                        _chestAC.animator = _animator;
                        _chestAC.ChestState = ChestState.idle;
                };
                // _chestAC is assigned only inside the callback, so it changes only when the
                // factory invokes that callback.
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject(_chestName, createChestCb);
        }


        public override void AddListener()
        {
                base.AddListener();
                // Handlers are assigned rather than added, so RemoveListener clears them by
                // setting them to null.
                UIEventTrigger.Get(_closeBtn).onClick = Close;
                UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;


        }



        public override void RemoveListener()
        {
                base.RemoveListener();
                UIEventTrigger.Get(_closeBtn).onClick = null;
                UIEventTrigger.Get(_infoButton).onClick = null;
        }

        void OnInfoButtonClick(GameObject gameObject)
        {

        }
}
