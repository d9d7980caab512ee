/*
 * Shows a tips dialog on the front UI canvas that scales in and, when closed, shrinks toward the
 * combat screen's tips button. The DOTween open and close animations run only when no active
 * CombatReportView exists. While one is active, ShowAnimation is skipped and Close goes straight
 * to the base close. The hide animation finishes in HideOver, which lights the tips button on
 * CombatUIView and then runs the base close. Children of the tip container are destroyed when the
 * view exits.
 */
using DG.Tweening;
using UnityEngine;

public class TipsReminderView : MiddleDialog
{
    public const string UI_RES_NAME = "TipsReminderPanel";

    private UIButton _closeButton;
    private UIText _talk_text;

    private GameObject _tipItemContainer;
    private GameObject _tipItemObject;
    private RectTransform _all;
    private Vector3 _oldPosition;
    private float _time = 0.3f;

    public TipsReminderView()
    {
    }
    public override void Init()
    {
        base.Init(); 
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        InitComponent();
    }

    void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _talk_text = uiComponents.texts[0] as UIText;
        _tipItemContainer = uiComponents.objs[0];
        _tipItemObject = uiComponents.objs[1];
        _all = uiComponents.objs[2].GetComponent<RectTransform>();
        _tipItemObject.transform.SetParent(transform);
        _tipItemObject.SetActive(false);
        // This remembered layout position is where ShowAnimation moves the panel back to after
        // HideAnimation has moved it onto the tips button.
        _oldPosition = _all.localPosition;

    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();
        var _view = APIGame.viewManager.GetView<CombatReportView>();
        if (_view == null || !_view.gameObject.activeSelf)
            ShowAnimation();
    }

    /// <summary>
    /// 弹出 Tips 界面动画
    /// </summary>
    private void ShowAnimation()
    {
        // Both tweens take _time, 0.3 seconds, and scale the panel to full size.
        _all.DOScale(1, _time);
        _all.DOLocalMove(_oldPosition, _time);
    }

    /// <summary>
    /// 隐藏 Tips 界面动画
    /// </summary>
    private void HideAnimation()
    {
        _all.DOScale(0, _time);
        // The move uses world position because the target button belongs to another view; only
        // this tween carries OnComplete, so the base close waits for the move to finish.
        _all.DOMove(APIGame.viewManager.GetView<CombatUIView>()._tipsButton.transform.position, _time).OnComplete(HideOver);
    }


    public override void OnExit()
    {
        base.OnExit();
        Clear();
    }

    void Clear()
    {
        // Destroy removes objects at the end of the frame, so childCount and the child indices
        // stay stable during this loop and every child is reached.
        for (int i = 0; i < _tipItemContainer.transform.childCount; i++)
        {
            GameObject.Destroy(_tipItemContainer.transform.GetChild(i).gameObject);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }


    /// <summary>
    /// 重写父类，在做关闭操作前，判断是否使用动画
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {

        var _view = APIGame.viewManager.GetView<CombatReportView>();

        if (_view != null && _view.gameObject.activeSelf)
        {
            base.Close(closeBtnGo);
        }
        else
            HideAnimation();
    }

    /// <summary>
    /// 当动画执行结束时再执行Close 操作
    /// </summary>
    private void HideOver()
    {
        var ss = APIGame.viewManager.GetView<CombatUIView>();
        ss.LightTips();
        // base.Close calls the dialog's own close rather than this override, so it does not start
        // the hide animation again.
        base.Close();
    }
}
