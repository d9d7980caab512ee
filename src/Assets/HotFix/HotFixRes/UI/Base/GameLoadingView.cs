/*
 * Loading screen view with a progress slider and a text label. Init marks it as a scene-level
 * modal window and takes the first slider and text from its components. RefreshData resets them to
 * 0 and "0/100" each time data is pushed. The other lifecycle overrides only defer to the base
 * view.
 */
using System;
using superFunction;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class GameLoadingView : BaseView
{
    public const string UI_RES_NAME = "GameLoadingPanel";

    private Slider _barSlider;
    
    private Text _barText;


    
    
    public GameLoadingView()
    {

    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_SCENE;
        _barSlider = uiComponents.sliders[0];
        _barText = uiComponents.texts[0];
        
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _barSlider.value = 0.00f;
        _barText.text = "0/100";
    }

    public override void AddListener()
    {

        base.AddListener();

    }

    public override void RemoveListener()
    {

        base.RemoveListener();
    }

    public override void OnEnter()
    {
        base.OnEnter();

    }

    public override void OnExit()
    {
        base.OnExit();

    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
    }
    
    
    
}
