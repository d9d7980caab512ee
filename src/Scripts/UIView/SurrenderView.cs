/*
 * Shows a modal tip with a surrender animation and a message. OnEnter builds the model the first
 * time and only replays the summon animation on later entries. When the animation-complete event
 * reports the summon animation, the model switches to standing and the view hides itself two
 * seconds later. Finishing the exit dispatches SurrenderEnd on the game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurrenderView:BaseView
{
    public const string UI_RES_NAME = "SurrenderPanel";
    private RoleBase _roleBase;
    private GameObject _animationPos;
    private UIText _surrendText;
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        InitComponent();
    }

    private void InitComponent()
    {
        _animationPos = uiComponents.objs[0];
        _surrendText = uiComponents.texts[0] as UIText;
    }

    private void SetHeroAnimation()
    {
        GameObject go = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase");
        go.transform.SetParent(_animationPos.transform, false);
        Component _component = go.GetComponent<RoleBase>();
        if (_component == null)
        {
            _component = go.AddComponent<RoleBase>();
        }
        _roleBase = (RoleBase)_component;
        _roleBase.ModelPos.localScale = Vector3.one;
        _roleBase.ModelPos.localRotation = Quaternion.identity;
        _roleBase.canvas.gameObject.SetActive(false);
        Resource resource = new Resource()
        {
            animation = "surrender"
        };
        // TT runs once the role is built and starts the summon animation, whose completion event
        // drives RoleAnimationCallback.
        _roleBase.CreateRole(resource, TT);
    }
    void TT()
    {
        _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SUMMON);
    }

    public override void AddListener()
    {
        base.AddListener();
        APIGame.eventManager.Register(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        APIGame.eventManager.UnRegister(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);
    }

    private void RoleAnimationCallback(object data)
    {
        // The event data is expected to be an object array whose first element names the finished
        // animation; other animations, such as the stand animation started below, are ignored.
        var array = data as object[];
        var action = array[0].ToString();

        Log.Debug("Surrender RoleAnimationCallback", action);

        if (action == Constant.ROLE_ANIMATION_SUMMON)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            // Remove hides the view through the view manager by type rather than through this
            // instance.
            Utils.SetTimeout(() =>
            {
                Remove();
            },2);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The model is kept between shows, so later entries skip rebuilding it and only replay the
        // summon animation.
        if (_roleBase != null)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SUMMON);
        }
        else
        {
            SetHeroAnimation();
        }
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "SurrenderEnd");
    }
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // A null message falls back to a localized default text.
        _surrendText.text = data == null ? APIGame.LOC_TEXT("MAIN_LOADING_003") : data.ToString();
    }

    public static void Show(string message = null)
    {
        APIGame.viewManager.ShowView<SurrenderView>(message);
    }

    public static void Remove()
    {
        APIGame.viewManager.HideView<SurrenderView>();
    }

}
