/*
 * Drives the visual object of a combat trap on the hex map. Create stores the trap data and loads
 * the model asynchronously. When the model arrives it is parented, its animator is overridden with
 * the model's own clips, and only then are the effect and animation controllers built. Animation
 * events, effect frames and animator state changes are forwarded to the combat view model with the
 * trap id. Until the model is loaded, members that touch the model or animator directly cannot be
 * used, while PlayAnimationByName and the state handlers check for null.
 */
using UnityEngine;
using System;

// 道具基础脚本
public sealed class PropBase : MonoBehaviour, IAnimationEvent, IEffectEvent, IStateMachineBehaviour
{
    private Resource _roleResource;                      // 角色模型及动作资源 
    private CombatViewModel _combatDelegate;             // 战斗代理

    private EffectController _effectController;          // 特效组件 
    private BuffController _buffController;              // buff控制组件
    private AnimationController _animationController;    // 其他动画组件
    private AudioController _audioController;            // 音频组件 
    /// <summary>
    /// Starts as right; SyncCombatRoleData later sets it from the trap's team.
    /// </summary>
    private RoleDirection _roleDirection = RoleDirection.ROLE_DIRECTION_RIGHT;        // 角色方向

    private ModelCollect _modelCollect;          //模型信息收集
    private ModelCollect _shadowCollect;        //影子信息收集
    private Animator _roleAnimator;              // 动画 
    private HexMap _hexMap;             //地图
    public HexCell belongHexCell;        //属于哪个格子上

    private GameObject _roleModel;          // 角色模型
    private Transform _modelPos;           // 模型父物体

    private Transform _topCenterPoint;         // 顶部中心点
    private Transform _bottomCenterPoint;      // 底部中心点
    private Transform _middleCenterPoint;      // 中部中心点
    private Transform _statusBarPoint;         // 状态栏挂点

    private CombatTrapVO _trapVO;            // 结界 buff 数据
    /// <summary>
    /// Set by each CreateEffect and sent with every later effect frame callback until the next
    /// CreateEffect.
    /// </summary>
    private bool notPlayHurt = false;

    public RoleDirection roleDirection
    {
        get { return _roleDirection; }
        set
        {
            _roleDirection = value;
            // Only the sign of scale.x changes, so repeated sets are stable: 1.5 becomes -1.5 for
            // left and goes back to 1.5 for right. Any other direction value leaves the scale as
            // it is.
            Vector3 localScale = _roleModel.transform.localScale;
            if (_roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
            {
                localScale.x = -Mathf.Abs(localScale.x);
            }
            else if (_roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT)
            {
                localScale.x = Mathf.Abs(localScale.x);
            }
            _roleModel.transform.localScale = localScale;
        }
    }

    public HexMap HexMap
    {
        get
        {
            // Found once by the FightContainer object name and cached for later calls.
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
            if (_modelPos == null)
            {
                _modelPos = transform.Find("ModelPos");
            }
            return _modelPos;
        }
    }

    public GameObject Model { get { return _roleModel; } }

    public Transform GetPoint(string pointName)
    {
        var temp = _roleModel.transform.Find(pointName);
        return temp;
    }

    public Transform TopCenterPoint
    {
        get
        {
            // Each anchor point is looked up by name on the loaded model; if the lookup gives
            // null, it is tried again on the next access.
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

    public void Create(CombatViewModel combatDelegate, Resource res, CombatTrapVO trapVO)
    {
        _roleResource = res;
        _trapVO = trapVO;
        _combatDelegate = combatDelegate;
        // Runs only after the model has loaded, because the animation controller needs the
        // animator taken from that model.
        Action callback = () =>
        {
            _effectController = new EffectController(this);
            _animationController = new AnimationController(_roleAnimator);
            _animationController.onStateEnter += OnStateEnter;
            _animationController.onStateExit += OnStateExit;
            _animationController.onStateUpdate += OnStateUpdate;

        };
        CreateModel(res.animation, callback);
    }

    //同步战斗数据
    public void SyncCombatRoleData(CombatTrapVO trapVO)
    {
        // The direction is worked out again from the new data: team type 1 faces right, any other
        // value faces left.
        this._trapVO = trapVO;
        roleDirection = GetRoleDirection();
    }

    //同步位置
    public void SyncRolePosition(int x, int y)
    {
        HexCell hex = this.HexMap.GetHexCell(new ICoord(x, y));
        if (hex != null)
        {
            // Puts the object under the cell and resets its local transform.
            TransfromUtils.SetParentAndReset(hex.transform, this.transform);
        }
        // Set even when the cell is null, which clears the cell this object belongs to.
        this.belongHexCell = hex;

    }
    //设置模板初始化位置
    public void SetTemplatePosition(int x, int y)
    {
        // Same placement as SyncRolePosition, but belongHexCell is left unchanged.
        HexCell hex = this.HexMap.GetHexCell(new ICoord(x, y));
        if (hex != null)
        {
            TransfromUtils.SetParentAndReset(hex.transform, this.transform);
        }
    }

    // 设置角色死亡状态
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
            gameObject.SetActive(true);
        }
        else
        {
            // An inactive GameObject also stops FixedUpdate, so animation controller updates pause
            // while it is hidden.
            gameObject.SetActive(false);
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

    public void RoleFadeIn()
    {

    }

    public void RoleFadeOut()
    {

    }

    #region 事件处理
    public void CreateEffect(string fxName, SkillProcess skillPro, bool notPlayHurt)
    {
        // Stored here so that the effect callbacks fired later by this effect can pass it on.
        this.notPlayHurt = notPlayHurt;
        _effectController.StartEffectByAsset(fxName, skillPro, true);
    }

    public void CreateWaitAndDenfense(string fxName)
    {
        _effectController.StartEffectByAsset(fxName, null, false);
    }

    public void PlayAnimationByName(string name, float normalizedTime = float.NegativeInfinity)
    {
        if (_animationController != null)
        {
            _animationController.PlayAnimation(name, normalizedTime);
        }
    }

    public void RoleAnimationCallBack(string eventName, object eventParams = null)
    {
        if (_combatDelegate != null)
        {
            // Every animation event is reported with this trap's id; nothing happens if no combat
            // delegate was given.
            _combatDelegate.RoleAnimationEventCallBack(eventName, _trapVO.id, eventParams);
        }
    }

    public void PauseAllAnimation()
    {
        // Disabling the animator freezes every animation on the model until ResumeAllAnimation.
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
    #endregion

    private void CreateModel(string modelName, Action _cb)
    {
        Action<GameObject> callback = delegate (GameObject obj)
        {

            // The model is parented under ModelPos, put on the Fight layer, and given an event
            // collector that routes its events back to this object.
            obj.transform.SetParent(ModelPos, false);
            TransfromUtils.SetTransforLayer(obj, "Fight", true);
            obj.AddComponent<ModelEventCollect>().eventReceiver = this;
            _roleModel = obj;
            _roleAnimator = obj.GetComponent<Animator>();
            _modelCollect = obj.GetComponent<ModelCollect>();
            // Must run after the animator and ModelCollect are cached, since it reads both.
            SetRoleAnimator();
            _cb();
        };
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(modelName, callback);

    }


    private void SetRoleAnimator()
    {

        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        // Builds on the model's current controller; each clip in ModelCollect replaces the clip of
        // the same name.
        overrideController.runtimeAnimatorController = _roleAnimator.runtimeAnimatorController;
        for (int i = 0; i < _modelCollect.animationClips.Length; i++)
        {
            AnimationClip newClip = _modelCollect.animationClips[i];
            overrideController[newClip.name] = newClip;
        }
        _roleAnimator.runtimeAnimatorController = overrideController;
        // AlwaysAnimate keeps the animation, and its events, running even when the model is
        // off-screen.
        _roleAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

    }

    #region 动画回调事件

    public void attack_hurt()
    {
        // Each animation event handler forwards a Constant event id; point and move_start also
        // pass their argument as the event parameter.
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_HURT);
    }

    public void attack_strike()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_STRIKE);

    }

    public void attack_effect()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_EFFECT);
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
        RoleAnimationCallBack(Constant.ROLE_MOVE_END);
    }
    #endregion

    #region 特效主动回调战斗表现层
    /// <summary>
    /// 特效 挂点受击
    /// </summary>
    public void EffectHurt(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectHurt</color>");
        // Effect frames go through SfxFrameCallBack along with the stored notPlayHurt flag.
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_HURT, _trapVO.id, skillPro, notPlayHurt);
    }
    /// <summary>
    /// 特效 命中帧
    /// </summary>
    public void EffectStrike(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectStrike</color>");
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_STRIKE, _trapVO.id, skillPro, notPlayHurt);
    }
    /// <summary>
    /// 特效 播放结束
    /// </summary>
    public void EffectEnd(BaseProcess skillPro)
    {
        Log.Debug("<color=green>" + notPlayHurt + "EffectEnd</color>");
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_END, _trapVO.id, skillPro, notPlayHurt);
    }
    /// <summary>
    /// 等待防守 结束
    /// </summary>
    public void WaitOrDenfenseEffectEnd()
    {
        // Goes to the CombatLogic singleton rather than to the combat delegate.
        CombatLogic.GetInstance().WaitOrDenfenseEnd();
    }
    #endregion

    #region 设置角色回调战斗表现层
    /// <summary>
    /// 技能位移 播放结束
    /// </summary>
    public void RoleSkillMoveEnd(object paramObj)
    {
        RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_END);
    }
    #endregion

    public RoleDirection GetRoleDirection()
    {
        return _trapVO.teamType == 1 ? RoleDirection.ROLE_DIRECTION_RIGHT : RoleDirection.ROLE_DIRECTION_LEFT;
    }

    void FixedUpdate()
    {
        if (_animationController != null)
        {
            // The animation controller is stepped on the physics tick once it exists.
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
        string stateMsgStr = RoleBase.GetAnimStringBy(info);
        // States with no mapped name return before the audio and effect exit handlers run as well.
        if (string.IsNullOrEmpty(stateMsgStr))
        {
            return;
        }
        RoleAnimationCallBack(stateMsgStr);
        if (_audioController != null)
        {
            _audioController.OnStateExit(animator, info);
        }
        if (_effectController != null)
        {
            _effectController.OnStateExit(animator, info);
        }
    }

    void OnDestroy()
    {
        // Re-enabled so a model destroyed while paused does not keep its animator disabled.
        _roleAnimator.enabled = true;
    }
}
