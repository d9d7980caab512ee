/*
 * Drives the on-map presentation of a combat trap: its model, animation, effects, audio and
 * placement on the hex grid. Create stores the trap data and combat manager, then loads the model
 * asynchronously. Once the model is ready, CreateModelOver builds the effect, audio and animation
 * controllers, subscribes to their state callbacks, applies the facing direction, hides the trap
 * and dispatches a completion event keyed by the trap id. Frame events from the model and from
 * effects are forwarded to the combat manager tagged with the trap id. FixedUpdate ticks the
 * animation controller, whose enter, update and exit callbacks fan out to audio and effects. Most
 * members touch the model or controllers, so they need the load to have finished first.
 */
using UnityEngine;
using System;
using superFunction;
using gameObjectFactory;
using UnityEngine.Events;

/// <summary>
/// 角色表现相关的所有东西
///
/// </summary>
public sealed class TrapBase : MonoBehaviour, IAnimationEvent, IEffectEvent, IStateMachineBehaviour
{
    /// <summary>
    /// Set by Create; its animation field names the model asset that is loaded.
    /// </summary>
    private Resource _roleResource = null;
    private CombatManager _combatDelegate;
    private EffectController _effectController;
    private BuffController _buffController;
    private AnimationController _animationController;
    private AudioController _audioController;
    private ModelCollect _modelCollect;
    private ModelCollect _shadowCollect;
    private Animator _roleAnimator;
    /// <summary>
    /// Stays right-facing until CreateModelOver reads the real direction from the trap data.
    /// </summary>
    private RoleDirection _roleDirection = RoleDirection.ROLE_DIRECTION_RIGHT;
    private HexMap _hexMap;
    /// <summary>
    /// The cell the trap currently occupies. SyncRolePosition and RoleThrowCallback update it;
    /// SetTemplatePosition reparents the trap without touching it.
    /// </summary>
    public HexCell belongHexCell;
    private GameObject _roleModel;
    private Transform _modelPos;
    private Transform _topCenterPoint;
    private Transform _bottomCenterPoint;
    private Transform _middleCenterPoint;
    private Transform _statusBarPoint;
    private CombatTrapVO _trapVO;
    /// <summary>
    /// Stored by CreateEffect; in this class it is only read by the debug log lines of the effect
    /// callbacks.
    /// </summary>
    private bool notPlayHurt;
    private bool _roleMovingBySkillEffectPath;
    //////////////////////////////////////////////////////////////////////////public functions

    #region public property and method

    public RoleDirection roleDirection
    {
        get { return _roleDirection; }
        // Flips the model by the sign of localScale.x and keeps its magnitude. For example, 1.5
        // with LEFT becomes -1.5, and RIGHT makes it 1.5 again; any other direction leaves the
        // scale as it was. The model must already be loaded.
        set
        {
            _roleDirection = value;
            Vector3 pos = _roleModel.transform.localScale;
            if (_roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
            {
                pos.x = -Mathf.Abs(pos.x);
            }
            else if (_roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT)
            {
                pos.x = Mathf.Abs(pos.x);
            }
            _roleModel.transform.localScale = pos;
        }
    }

    public HexMap HexMap
    {
        get
        {
            // Looks up the FightContainer object once and caches its HexMap for later calls.
            if (_hexMap == null)
            {
                _hexMap = _hexMap = GameObject.Find("FightContainer").GetComponent<HexMap>();
            }

            return _hexMap;
        }
    }

    public Transform ModelPos
    {
        get
        {
            // The loaded model is parented under this child, so it has to exist before
            // CreateModel's callback runs.
            if (_modelPos == null)
            {
                _modelPos = transform.Find("ModelPos");
            }
            return _modelPos;
        }
    }

    public GameObject Model
    {
        get { return _roleModel; }
    }

    public Transform GetPoint(string pointName)
    {
        // Returns null when the model has no matching child.
        var point = _roleModel.transform.Find(pointName);

        return point;
    }

    public Transform TopCenterPoint
    {
        get
        {
            // The anchor points index into GameConstant.EffectRoleContainersName and are cached
            // only when found, so a null result is looked up again on the next access.
            if (_topCenterPoint == null)
            {
                _topCenterPoint = _roleModel.transform.Find(GameConstant.EffectRoleContainersName[3]);
            }

            return _topCenterPoint;
        }
    }

    public Transform BottomCenterPoint
    {
        get
        {
            if (_bottomCenterPoint == null)
            {
                _bottomCenterPoint = _roleModel.transform.Find(GameConstant.EffectRoleContainersName[1]);
            }

            return _bottomCenterPoint;
        }
    }

    public Transform MiddleCenterPoint
    {
        get
        {
            if (_middleCenterPoint == null)
            {
                _middleCenterPoint = _roleModel.transform.Find(GameConstant.EffectRoleContainersName[2]);
            }

            return _middleCenterPoint;
        }
    }

    public Transform StatusBarPoint
    {
        get
        {
            if (_statusBarPoint == null)
            {
                _statusBarPoint = _roleModel.transform.Find(GameConstant.EffectRoleContainersName[5]);
            }

            return _statusBarPoint;
        }
    }

    public Resource GetRoleResource()
    {
        return _roleResource;
    }

    /// <summary>
    /// Entry point. The model loads asynchronously, so members that use the model, animator or
    /// controllers stay unusable until CreateModelOver has run.
    /// </summary>
    public void Create(CombatManager combatDelegate, Resource res, CombatTrapVO trapVO)
    {
        _roleResource = res;
        _trapVO = trapVO;
        _combatDelegate = combatDelegate;
        CreateModel(res.animation, CreateModelOver);
    }

    private void CreateModelOver()
    {
        // The controllers are built before direction and visibility are set, because
        // SetRoleVisible goes through _effectController.
        _effectController = new EffectController(this);
        _audioController = new AudioController(this);
        _animationController = new AnimationController(_roleAnimator);
        _animationController.onStateEnter += OnStateEnter;
        _animationController.onStateExit += OnStateExit;
        _animationController.onStateUpdate += OnStateUpdate;
        roleDirection = GetRoleDirection();
        // A newly created trap starts on the invisible layer until something shows it.
        SetRoleVisible(false);
        // The trap id is appended to the event name, so each listener waits for one specific trap.
        SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject, "AddTrapToCombatMapOver" + _trapVO.id);
    }

    public void SyncCombatRoleData(CombatTrapVO trapVO)
    {
        _trapVO = trapVO;
        // Facing is re-derived whenever fresh trap data arrives.
        roleDirection = GetRoleDirection();
    }

    public void SyncRolePosition(int x, int y)
    {
        // If no cell exists at the coordinate, the transform stays where it is but belongHexCell
        // becomes null.
        HexCell cell = HexMap.GetHexCell(new ICoord(x, y));
        if (cell != null)
        {
            TransfromUtils.SetParentAndReset(cell.transform, this.transform);
        }
        belongHexCell = cell;
    }

    public void SetTemplatePosition(int x, int y)
    {
        HexCell cell = HexMap.GetHexCell(new ICoord(x, y));
        if (cell != null)
        {
            TransfromUtils.SetParentAndReset(cell.transform, this.transform);
        }
    }

    /// <summary>
    /// 设置死亡角色的显示状态
    /// </summary>
    public void SetDeadRoleStatus(bool isShow)
    {
        if (isShow)
        {
            SetRoleVisible(true);
        }
        else
        {
            SetRoleVisible(false);
        }
    }

    public void SetRoleVisible(bool visible)
    {
        if (visible)
        {
            // Switches between the Fight and FightInvisible layers and toggles the common effects
            // in step with them.
            TransfromUtils.SetTransforLayer(gameObject, "Fight", true);
            _effectController.CommonEffectVisible(true);
        }
        else
        {
            TransfromUtils.SetTransforLayer(gameObject, "FightInvisible", true);
            _effectController.CommonEffectVisible(false);
        }
    }

    public void SetRoleFadeInOut(bool visible)
    {
        if (visible)
        {
            RoleFadeIn();
        }
        else
        {
            RoleFadeOut();
        }
    }

    /// <summary>
    /// 角色淡入动画
    /// </summary>
    public void RoleFadeIn()
    {
    }

    /// <summary>
    /// 角色淡出
    /// </summary>
    public void RoleFadeOut()
    {
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="fxName">特效名</param>
    /// <param name="notPlayHurt">该特效不播放hurt帧事件</param>
    public void CreateEffect(string fxName, SkillProcess skillPro, bool notPlayHurt)
    {
        // The flag is stored before the effect starts; skill effects are started with a skill
        // process and true.
        this.notPlayHurt = notPlayHurt;
        _effectController.StartEffectByAsset(fxName, skillPro, true);
    }

    public void CreateWaitAndDenfense(string fxName)
    {
        // Wait and defense effects carry no skill process and pass false.
        _effectController.StartEffectByAsset(fxName, null, false);
    }

    public void PlayAnimationByName(string name, float normalizedTime = float.NegativeInfinity)
    {
        // Calls made before the model has loaded are silently ignored; playback uses layer 0.
        if (_animationController != null)
        {
            _animationController.PlayAnimation(name, normalizedTime, 0);
        }
    }

    public void RoleAnimationCallBack(string eventName, object eventParams = null)
    {
        // Events are dropped when there is no combat manager, and are otherwise tagged with the
        // trap id.
        if (_combatDelegate != null)
            _combatDelegate.RoleAnimationEventCallBack(eventName, _trapVO.id, eventParams);
    }

    public void PauseAllAnimation()
    {
        // Pausing disables the whole Animator; OnDestroy re-enables it.
        _roleAnimator.enabled = false;
    }

    public void ResumeAllAnimation()
    {
        _roleAnimator.enabled = true;
    }

    public Animator GetRoleAnimator()
    {
        return _roleAnimator;
    }

    private void CreateModel(string modelName, Action _cb)
    {
        // When the model arrives, it is parented under ModelPos keeping its local transform, put
        // on the Fight layer and given a ModelEventCollect whose receiver is this object, so its
        // frame events reach the handlers below. The animator and ModelCollect are then cached,
        // the override is applied, and finally the creation callback runs.
        Action<GameObject> modelFinished = (GameObject obj) => {
            obj.transform.SetParent(ModelPos, false);
            TransfromUtils.SetTransforLayer(obj, "Fight", true);
            var model = obj.AddComponent<ModelEventCollect>();
            model.eventReceiver = this;
            _roleModel = obj;
            _roleAnimator = obj.GetComponent<Animator>();
            _modelCollect = obj.GetComponent<ModelCollect>();
            SetRoleAnimator();
            _cb();
        };
        GameObjectFactory.Instance.GetGameObject(modelName, modelFinished);
    }

    private void SetRoleAnimator()
    {
        // Wraps the model's existing controller, and each clip listed in ModelCollect replaces the
        // clip of the same name. AlwaysAnimate keeps the animation, and so its events, running
        // while the trap is off screen.
        AnimatorOverrideController _AnimatorOverrideController = new AnimatorOverrideController();
        _AnimatorOverrideController.runtimeAnimatorController = _roleAnimator.runtimeAnimatorController;
        foreach (AnimationClip _AnimationClip in _modelCollect.animationClips)
        {
            _AnimatorOverrideController[_AnimationClip.name] = _AnimationClip;
        }

        _roleAnimator.runtimeAnimatorController = _AnimatorOverrideController;
        _roleAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////动作帧事件

    #region 各种回调
    public void attack_hurt()
    {
        // Model frame events are relayed through RoleAnimationCallBack under the matching Constant
        // event name.
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_HURT, null);
    }

    public void attack_strike()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_STRIKE, null);
    }

    public void attack_effect()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_EFFECT, null);
    }

    public void point(string param)
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_POINT, param);
    }

    public void move_start(float param)
    {
        RoleAnimationCallBack(Constant.ROLE_MOVE_START, param);
    }

    public void move_end()
    {
        RoleAnimationCallBack(Constant.ROLE_MOVE_END, null);
    }

    public void EffectHurt(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectHurt</color>");

        // Effect frame events go through SfxFrameCallBack and carry the skill process, unlike the
        // animation events.
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_HURT, _trapVO.id, skillPro);
    }

    public void EffectStrike(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectStrike</color>");

        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_STRIKE, _trapVO.id, skillPro);
    }

    public void EffectEnd(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectEnd</color>");

        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_END, _trapVO.id, skillPro);
    }

    public void WaitOrDenfenseEffectEnd()
    {
        // The end of a wait or defense effect is reported straight to the CombatLogic singleton
        // rather than to the combat manager.
        SingletonBase<CombatLogic>.GetInstance().WaitOrDenfenseEnd();
    }

    public void RoleSkillMoveEnd(object paramObj)
    {
        // The parameter is not forwarded; only the event name is sent.
        RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_END, null);
    }
    #endregion

    //////////////////////////////////////////////////////////////////////////角色沿着技能路径飞行

    public void TrapMoveBySkillEffectPath(Vector3[] path, float speed)
    {
        // The first path point snaps the trap onto its cell, and the cell of the last point
        // becomes the mover's target.
        HexCell cell1 = HexMap.GetHexCell(path[0]);
        if (cell1 != null)
        {
            transform.SetParent(cell1.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        HexCell cell2 = HexMap.GetHexCell(path[path.Length - 1]);
        // An existing MoveObject is reused so that repeated moves do not stack components.
        MoveObject mover = gameObject.GetComponent<MoveObject>();
        if (mover == null)
        {
            mover = gameObject.AddComponent<MoveObject>();
        }
        mover.arrowShape = 2;
        mover.StartMove(cell2.gameObject, speed, 80);
        // The arrival callback is assigned after StartMove is called.
        mover.action = RoleThrowCallback;
    }

    private void RoleThrowCallback(BaseProcess skillPro, GameObject target, string arrowName)
    {
        // On arrival, the old cell releases the trap, the target cell claims it, and the trap is
        // reparented and snapped to the new cell.
        HexCell cell = target.GetComponent<HexCell>();
        if (cell != null)
        {
            HexCell curCell1 = this.belongHexCell;
            curCell1.cellObj = null;

            cell.cellObj = gameObject;
            belongHexCell = cell;
            transform.SetParent(cell.transform);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }

    //获取战斗角色的方向
    public RoleDirection GetRoleDirection()
    {
        // Facing always comes from the current trap data.
        return _trapVO.direction;
    }
    //////////////////////////////////////////////////////////////////////////以下内容为逻辑

    #region 角色动画更新
    private void FixedUpdate()
    {
        // The animation controller is ticked on the fixed timestep, so the state callbacks follow
        // physics ticks.
        if (_animationController != null)
        {
            _animationController.Update();
        }
    }

    public void OnStateEnter(Animator animator, AnimatorStateInfo info)
    {
        if (_audioController != null)
        {
            _audioController.OnStateEnter(animator, info);
        }
        if (_effectController != null)
        {
            _effectController.OnStateEnter(animator, info);
        }
    }

    public void OnStateUpdate(Animator animator, AnimatorStateInfo info)
    {
        if (_audioController != null)
        {
            _audioController.OnStateUpdate(animator, info);
        }
        if (_effectController != null)
        {
            _effectController.OnStateUpdate(animator, info);
        }
    }

    public void OnStateExit(Animator animator, AnimatorStateInfo info)
    {
        // Only states that GetAnimStringBy maps to a name are handled; for any other state the
        // combat callback, audio exit and effect exit are all skipped.
        string result = RoleBase.GetAnimStringBy(info);
        if (string.IsNullOrEmpty(result))
        {
            return;
        }
        RoleAnimationCallBack(result, null);
        if (_audioController != null)
        {
            _audioController.OnStateExit(animator, info);
        }
        if (_effectController != null)
        {
            _effectController.OnStateExit(animator, info);
        }
    }
    #endregion

    #region 释放资源
    void OnDestroy()
    {

        // Re-enables an animator that may have been paused, and clears the controller delegates so
        // nothing calls back into the destroyed object.
        if (_roleAnimator != null)
        {
            _roleAnimator.enabled = true;
        }
        if (_animationController != null)
        {
            _animationController.onStateEnter = null;
            _animationController.onStateExit = null;
            _animationController.onStateUpdate = null;
            _animationController.onRoleStateExit = null;
            _animationController = null;
        }
        _effectController = null;
    }
    #endregion
}
