/*
 * Shows a chest-type daily top-up reward. The chest model is loaded onto a layer that only a
 * render-texture camera draws, and an award box lists the chest's contents. OnEnter reloads the
 * chest model named by the reward's animation resource and destroys the previous one. The buy
 * button sends the claim through the shop view model. When the reply carries changes, it hands the
 * acquisitions to the chest-opening module in a ChestVO built before the request. RefreshData must
 * run before OnEnter, because both read the stored reward data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyWelfareChest : MiddleDialog
{
    public const string UI_RES_NAME = "ShopChestDetailPanel";

    private UnityEngine.UI.Button _closeBtn;
    private UnityEngine.UI.Button _buyBtn;
    private Camera _rtCamera;
    private GameObject _chestPos;

    private ChestAnimationController _chestAC;

    private UIText _buyBtnLabel;
    private IconText _costLabel;
    private string _chestName;
    private game.views.customComponent.GeneralAwardBox _generalAwardBox;

    // data
    private ShopViewModel _viewModel;
    private ActorDailyTopupRewardDetailVO _topupRewardDetailVO;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.shopViewModel;
        InitCompnent();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        _topupRewardDetailVO = data as ActorDailyTopupRewardDetailVO;

        UpdateGeneralAwardBox();
        UpdateCostLabel();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        ChangeChestAnimation();
    }

    void ChangeChestAnimation()
    {
        // destroy the last chest
        if (_chestAC != null)
            GameObject.Destroy(_chestAC.gameObject);

        // _chestAC is reassigned only inside the callback below, once the factory hands back the
        // loaded object.
        _chestName = _topupRewardDetailVO.config.reward.chest.resource.animation;

        System.Action<GameObject> callbackfild = (obj) =>
        {
            // Passing false keeps the prefab's local position, rotation and scale under _chestPos.
            obj.transform.SetParent(_chestPos.transform, false);

            // Moved to the FontUI layer so the render-texture camera, which culls every other
            // layer, draws the chest.
            TransfromUtils.SetTransforLayer(obj, "FontUI", true);
            Animator animator = obj.GetComponent<Animator>();
            _chestAC = obj.AddComponent<ChestAnimationController>();
            _chestAC.animator = animator;
            _chestAC.ChestState = ChestState.idle;
        };

        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(_chestName, callbackfild);
    }

    //----------------------------------
    //  METHODS
    //-----------------
    void UpdateGeneralAwardBox()
    {
        _generalAwardBox.UpdatePrafab(AwardVO.Initialize(_topupRewardDetailVO.config.reward.chest));
    }

    void UpdateCostLabel()
    {
        this._costLabel.text = APIGame.LOC_TEXT("BUTTON_015");
        this._costLabel.StyleType = UITextStyleType.BUTTON_1;
    }
    void InitCompnent()
    {
        _closeBtn = uiComponents.buttons[0];
        _buyBtn = uiComponents.buttons[1];
        _rtCamera = uiComponents.objs[1].GetComponent<Camera>();
        _chestPos = uiComponents.objs[2];
        // Raising 2 to the layer index gives a mask with only that bit set (layer 8 gives 256), so
        // the camera renders FontUI alone. If the layer is missing, NameToLayer returns -1, Pow
        // gives 0.5, and the cast yields a mask of 0.
        _rtCamera.cullingMask = (int)Math.Pow(2, (double)LayerMask.NameToLayer("FontUI"));

        UIComponents cp = _buyBtn.GetComponent<UIComponents>();
        _costLabel = cp.texts[1] as IconText;
        this._costLabel.SetStyle(UITextStyleType.BUTTON_1);
        
        // get components
        _generalAwardBox = uiComponents.objs[0].AddComponent<game.views.customComponent.GeneralAwardBox>();
        _generalAwardBox.Initialize();
    }

    //----------------------------------
    //  E V E N T   A C T I O N 
    //-----------------
    private void ClaimPVpEventBonus(GameObject go)
    {
        // The dialog closes before the request is sent and again when the reply arrives.
        Close();
        // update result view
        var chestVo = ChestVO.Initialize(GameData.actor.mercenaries);
        // 请求接口
        _viewModel.ClaimDailytopupReward(_topupRewardDetailVO.config.sn, (ActorDailyTopupRewardRecordVO result, ActorChanges changes)=>
        {
            Close();

            // A reply without changes opens no chest view.
            if (changes != null)
            {
                OpenChestView(chestVo, changes.acquisitions);
            }
        });
    }
    private void OpenChestView(ChestVO chestVo, List<Acquisition> acquisitions)
    {
        // The ChestVO, built from the actor's mercenaries before the claim, is filled with the
        // chest animation name and the new acquisitions, then sent as the payload of the
        // OpenChestModule_show event.
        chestVo.Update(_topupRewardDetailVO.config.reward.chest.resource.animation, acquisitions);

        // 显示结果视图
        APIGame.moduleManager.DispaterEventToModule("OpenChestModule", "OpenChestModule_show", chestVo);
    }


    public override void AddListener()
    {
        base.AddListener();
        // Handlers are assigned with =, which replaces any earlier handler, and RemoveListener
        // clears them to null.
        UIEventTrigger.Get(_closeBtn).onClick = this.Close;
        UIEventTrigger.Get(_buyBtn).onClick = this.ClaimPVpEventBonus;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_buyBtn).onClick = null;
    }
}
