/*
 * Drives one battle unit on the hex battlefield. It loads the unit's model asynchronously, wires
 * up animator, effect, buff and audio controllers, and keeps a screen-space HUD (HP bar, AP beans,
 * level text, death marker) lined up with the model. Public methods play animations, apply
 * material-based looks such as freeze, stone, gold, transparency and tint, queue floating text,
 * launch projectiles, lightning chains and a hook skill, and move the unit along paths. Progress
 * and completion are reported to the CombatManager delegate, keyed by the unit's id. Hex occupancy
 * is shared state: each completed move clears the old cell's cellObj and sets the new cell and
 * belongHexCell. OnDestroy sends the end events of any moves still running, then sets isDestroy so
 * later callbacks and late model loads are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public sealed class RoleBase : MonoBehaviour,IAnimationEvent, IEffectEvent, IStateMachineBehaviour
{
    /// <summary>
    /// One pending floating-text entry: the text, how it animates and its color. AddBloodText
    /// queues it, and FixedUpdate releases one per interval to MakeBloodText.
    /// </summary>
    struct BloodTextInfo
    {
        public string bloodText;
        public BloodTextAnim playAnim;
        public BloodTextColor color;

        public BloodTextInfo(string text, BloodTextAnim anim, BloodTextColor color)
        {
            this.bloodText = text;
            this.playAnim = anim;
            this.color = color;
        }
    }

    /// <summary>
    /// 冰冻效果材质
    /// </summary>
    private static Material m_frozenMat;
    /// <summary>
    /// Lazily fetched from the material factory once and kept in a static, so every unit shares the
    /// same frozen material instance; StartFrozen copies each renderer's own main texture onto it
    /// after assigning.
    /// </summary>
    public static Material frozenMat
    {
        get
        {
            if (m_frozenMat == null)
            {
                m_frozenMat = materialFactory.MaterialFactory.Instance.GetMaterial("FrozenMat");
            }
            return m_frozenMat;
        }
    }

    private static Material m_goldMat;
    /// <summary>
    /// Same lazy static cache as frozenMat, used by StartTimeStop.
    /// </summary>
    public static Material goldMat
    {
        get
        {
            if (m_goldMat == null)
            {
                m_goldMat = materialFactory.MaterialFactory.Instance.GetMaterial("GoldMat");
            }
            return m_goldMat;
        }
    }

    //空值
    private Resource _roleResource; // 角色资源
    private CombatRoleData _roleData; //服务器数据
    private Resource _roleFormResource;
    private CombatRoleData _roleFormData; //服务器数据
    /// <summary>
    /// Facing starts as right; the roleDirection setter turns this into the sign of the model's x
    /// scale.
    /// </summary>
    private RoleDirection _roleDirection = RoleDirection.ROLE_DIRECTION_RIGHT; //方向

    private CombatManager _combatDelegate; //回调
    private EffectController _effectController; //动画效果控制器
    private BuffController _buffController; //Buff动画效果控制器
    private AnimationController _animationController; //动画
    private AudioController _audioController; //音效
    private ModelCollect _modelCollect; //模型
    private ModelCollect _shadowCollect;
    private Animator _roleAnimator;
    private Animator _shadowAnimator;
    /// <summary>
    /// Minimum seconds between two floating texts released from _bloodQueue by FixedUpdate.
    /// </summary>
    private float _bloodInterval = 0.5f;
    private Transform _canvas;
    public Transform canvas
    {
        // On first access the "hpContainer" child is moved out of the unit's hierarchy into the
        // combat UI view. After that ModelPos.Find can no longer reach it, so this cache is the
        // only handle, and OnDestroy has to destroy it explicitly.
        get
        {
            if (_canvas == null)
            {
                _canvas = ModelPos.Find("hpContainer");
                CombatUIView combatView = APIGame.viewManager.GetView<CombatUIView>();
                if (combatView != null)
                {
                    // worldPositionStays false keeps the container's local layout values instead
                    // of recomputing them to hold its world position under the new parent.
                    _canvas.SetParent(combatView.transform, false);
                    Transform emotionMask = combatView.transform.Find("EmotionMask");
                    if (emotionMask != null)
                    {
                        // Taking the mask's sibling index puts the HUD at that slot and pushes the
                        // mask one place later, so the mask draws after (over) the HUD.
                        _canvas.transform.SetSiblingIndex(emotionMask.GetSiblingIndex());
                    }
                }
                // The HUD goes on the FontUI layer so the UI camera renders it rather than the
                // fight camera.
                TransfromUtils.SetTransforLayer(_canvas.gameObject, "FontUI");

            }
            return _canvas;
        }
    }

    private Text _level;

    /// <summary>
    /// Level, Hp, Engry, EngryBean, BloodPos, DeadPredict and EngryBg are all found by path under
    /// canvas and cached on first use. Reading any of them therefore triggers the canvas
    /// reparenting above.
    /// </summary>
    public Text Level
    {
        get
        {
            if (_level == null)
                _level = canvas.Find("level/Text").GetComponent<Text>();
            return _level;
        }
    }

    private Slider _hp;
    public Slider Hp
    {
        get
        {
            if (_hp == null)
            {
                _hp = canvas.Find("bg/Hp").GetComponent<Slider>();
            }
            return _hp;
        }
    }

    private Slider _ap;

    private Transform _engry;
    public Transform Engry
    {
        get
        {
            if (_engry == null)
            {
                _engry = canvas.Find("bg/Engry");
            }
            return _engry;
        }
    }

    /// <summary>
    /// Inactive template bean; CreateApSlider clones it once per point of maxAp under Engry.
    /// </summary>
    private GameObject _engryBean;
    public GameObject EngryBean
    {
        get
        {
            if (_engryBean == null)
            {
                _engryBean = canvas.Find("bg/bean").gameObject;
            }
            return _engryBean;
        }
    }

    /// <summary>
    /// The cloned AP beans in display order; SyncApProcess lights them by index and ApFullBlink
    /// toggles a child on each.
    /// </summary>
    private List<GameObject> _engryBeanList;

    private Transform _bloodTextPos;
    public Transform BloodPos
    {
        get
        {
            if (_bloodTextPos == null)
            {
                _bloodTextPos = canvas.Find("bloodTextPos");
            }
            return _bloodTextPos;
        }
    }

    private Transform _modelPos;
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
    private GameObject _bloodTextPrefab;

    private GameObject _roleModel;
    private GameObject _roleFormModel;
    public GameObject Model
    {
        get
        {
            return _roleModel;
        }
    }
    private List<Renderer> _renderers;
    /// <summary>
    /// The model's renderers that effects may recolor, gathered from everything under ModelPos,
    /// inactive children included. Particle renderers and the shadow renderer are left out. The
    /// list is cached, and SetFormModel sets it to null so the new model is rescanned.
    /// InitMaterial's arrays are indexed in the same order, so they must be rebuilt whenever this
    /// list is.
    /// </summary>
    public List<Renderer> renderers
    {
        get
        {
            if (_renderers == null)
            {
                _renderers = new List<Renderer>();
                var rendererList = ModelPos.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < rendererList.Length; i++)
                {
                    // Particle systems are skipped so tint and fade effects do not touch attached
                    // VFX.
                    if (rendererList[i] is ParticleSystemRenderer)
                    {
                        continue;
                    }
                    if (rendererList[i] != _modelCollect.shadowRenderer)
                    {
                        _renderers.Add(rendererList[i]);
                    }
                }
            }
            return _renderers;
        }
    }

    public MeshRenderer ShadowSkinnedMeshRenderer
    {
        get
        {
            return _modelCollect.shadowRenderer;
        }
    }

    /// <summary>
    /// Finds a named child transform directly under the model root (Transform.Find is not recursive
    /// past the given path), returning null when absent. Callers such as CreateLightning and
    /// GetArrow fall back to "middle_center_point" in that case.
    /// </summary>
    public Transform GetPoint(string pointName)
    {
        Transform t = _roleModel.transform.Find(pointName);
        if (t)
        {
            return t;
        }
        return t;
    }

    private Transform _topCenterPoint;
    public Transform TopCenterPoint
    {
        get
        {
            if (_topCenterPoint == null)
            {
                // The anchor transforms below are looked up by entries of the shared
                // container-name table and cached. SetFormModel clears all four so they are found
                // again on a new model.
                _topCenterPoint = _roleModel.transform.Find(GameConstant.EffectRoleContainersName[3]);
            }
            return _topCenterPoint;
        }
    }
    private Transform _bottomCenterPoint;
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
    private Transform _middleCenterPoint;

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


    private Transform _statusBarPoint;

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

    public RoleDirection roleDirection
    {
        get { return _roleDirection; }
        // Setting this mirrors the model by forcing the x scale negative for left and positive for
        // right, then passes the facing to the effect controller. Assigning the property to itself
        // is used elsewhere to reapply the shadow handling after an effect.
        set
        {
            _roleDirection = value;
            if (_roleModel != null)
            {
                var scal = _roleModel.transform.localScale;
                if (_roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
                {
                    scal.x = -Mathf.Abs(scal.x);
                    // Facing left raises the shadow's instance material one render-queue step
                    // above its shared material. Facing right puts back the shadow material
                    // snapshotted by InitMaterial, which undoes both that raise and any shadow
                    // color set by StartNihility or StartMirror.
                    this.ShadowSkinnedMeshRenderer.material.renderQueue = ShadowSkinnedMeshRenderer.sharedMaterial.renderQueue + 1;
                }
                else if (_roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT)
                {
                    scal.x = Mathf.Abs(scal.x);
                    this.ShadowSkinnedMeshRenderer.material = oldShadowMat;
                }
                _roleModel.transform.localScale = scal;
                _effectController.roleDirection = _roleDirection;
            }
        }
    }

    /// <summary>
    /// Snapshots made by InitMaterial, parallel to renderers: the original shared material and
    /// color of each one. ResetMaterial restores from them, and the tint effects overwrite
    /// matColorList with their new color so RoleFadeIn can reapply it.
    /// </summary>
    private Material[] oldMatList;
    private Color[] matColorList;
    private Material oldShadowMat;
    private bool _isStone;
    /// <summary>
    /// Set by stone, freeze and time-stop; IsStone exposes it, and StopStoneGray only reapplies
    /// facing when it was set.
    /// </summary>
    private bool _isFrozen;

    private HexMap _hexMap;
    public HexMap HexMap
    {
        get
        {
            if (_hexMap == null)
            {
                // Found by the scene object name "FightContainer" and cached. Several movement and
                // projectile methods read the _hexMap field directly, so they depend on this
                // property having been read first, as SyncCombatRoleData and SyncRolePosition do.
                _hexMap = _hexMap = GameObject.Find("FightContainer").GetComponent<HexMap>();
            }
            return _hexMap;
        }
    }

    /// <summary>
    /// The cell this unit currently occupies. Move completions and the hook skill keep it and the
    /// cell's cellObj in step.
    /// </summary>
    public HexCell belongHexCell;
    /// <summary>
    /// Queue of delayed floating texts, created in CreateOver and recreated in TransformRoleModel.
    /// AddBloodText on a unit built through the level-scene CreateRole path has no queue to use.
    /// </summary>
    private Queue<BloodTextInfo> _bloodQueue;
    /// <summary>
    /// Time accumulated since the last released text; zero means the next queued text may be shown.
    /// </summary>
    private float _bloodTime;

    private CombatTrapVO _trapVO;

    private Dictionary<string, GameObject> _arrowList = null;

    /// <summary>
    /// Set when the die animation starts, so the delayed idle in StartIdle does not override it.
    /// </summary>
    private bool _dieAnimationPlay;
    private GameObject pointArrow;
    private GameObject _lineBase;
    private EmissionBase _emissionBase;
    /// <summary>
    /// Remaining targets of a lightning chain; LightningRun removes from the front of this list,
    /// which is the caller's own list.
    /// </summary>
    private List<RoleBase> _pathRoles;
    private float _lineDuration;
    private string _lineBeginPoint;
    private string _lineEndPoint;
    private Transform hookParent;
    /// <summary>
    /// These flags mark a move tween still in flight so that EventDispatch can send its end event
    /// if the unit is destroyed first.
    /// </summary>
    private bool _roleMoveing;
    private bool _roleMovingBySkillEffectPath;
    private bool _roleMovingToPoint;
    private bool _roleMovingHitBack;
    private BaseProcess _roleMovingHitBaseProcess;
    /// <summary>
    /// Set last in OnDestroy; after that RoleAnimationCallBack and RoleMovePathChangeCallBack
    /// return at once, and GetModel destroys any model that arrives late.
    /// </summary>
    private bool isDestroy;
    public bool isDiePlay;

    #region 	 显隐敌我方血ap条
    /// <summary>
    /// Current HUD mode. FORCE_INVISIBLE is sticky: SetHpApProgressVisible ignores every state
    /// except FORCE_VISIBLE while it holds.
    /// </summary>
    private HpApProgressState hpApProgressState;
    public Camera fightCamera
    {
        // fightCamera and frontUICanvas are found once by scene object name and cached; together
        // with status_bar_point they feed every world-to-canvas conversion for the HUD and
        // floating text.
        get
        {
            if (_fightCamera == null)
            {
                _fightCamera = GameObject.Find("FightCamera").GetComponent<Camera>();
            }
            return _fightCamera;
        }
    }
    public RectTransform frontUICanvas
    {
        get
        {
            if (_frontUICanvas == null)
            {
                _frontUICanvas = GameObject.Find("FrontUICanvas").transform as RectTransform;
            }
            return _frontUICanvas;
        }
    }
    public Transform status_bar_point
    {
        get
        {
            if (_status_bar_point == null)
            {
                // Looked up on the ModelCollect's transform, not the model root used by
                // StatusBarPoint, and never cleared, so after a form change it still refers to the
                // first model's point.
                _status_bar_point = _modelCollect.transform.Find("status_bar_point");
            }
            return _status_bar_point;
        }
    }

    private Camera _fightCamera;
    private RectTransform _frontUICanvas;
    private Transform _status_bar_point;
    private GameObject _deadPredict;
    public GameObject DeadPredict
    {
        get
        {
            if (_deadPredict == null)
            {
                _deadPredict = canvas.Find("dead").gameObject;
            }
            return _deadPredict;
        }
    }
    private GameObject _engryBg;
    public GameObject EngryBg
    {
        get
        {
            if (_engryBg == null)
            {
                _engryBg = canvas.Find("engry_bg").gameObject;
            }
            return _engryBg;
        }
    }
    /// <summary>
    /// 设置角色显隐
    /// </summary>
    /// <param name="visible">显隐</param>
    public void SetRoleVisible(bool visible)
    {
        // Shows or hides the unit by moving its whole hierarchy between the "Fight" and
        // "FightInvisible" layers; renderers, components and materials are left untouched.
        if (visible)
        {
            TransfromUtils.SetTransforLayer(gameObject, "Fight");
        }
        else
        {
            TransfromUtils.SetTransforLayer(gameObject, "FightInvisible");
        }
    }

    /// <summary>
    /// 设置角色缩放
    /// </summary>
    /// <param name="scale">缩放</param>
    public void SetRoleScale(float scale, float duration = 0.2f)
    {
        // A target scale of 0 becomes 0.05, so the unit shrinks to a tiny but nonzero size instead
        // of a degenerate zero scale.
        if (scale == 0)
        {
            scale = 0.05f;
        }
        DG.Tweening.Sequence tween = DG.Tweening.DOTween.Sequence();
        tween.Append(this.transform.DOScale(scale, duration));
        tween.AppendCallback(() =>
        {

        });
    }

    /// <summary>
    /// Chooses RoleFadeIn or RoleFadeOut; the default duration is one second.
    /// </summary>
    public void SetRoleFadeInOut(bool visible, float duration = 1f)
    {
        if (visible)
        {
            RoleFadeIn(duration);
        }
        else
        {
            RoleFadeOut(duration);
        }
    }

    public void RoleFadeIn(float duration)
    {
        // Makes the unit visible first so the fade from transparent can be seen.
        SetRoleVisible(true);
        for (int i = 0; i < renderers.Count; i++)
        {
            // Reading material gives each renderer its own instance, so fading one unit does not
            // change others that share the asset.
            renderers[i].material.DOFade(1, duration);
        }
        DG.Tweening.Sequence tween = DG.Tweening.DOTween.Sequence();
        tween.Append(ShadowSkinnedMeshRenderer.material.DOFade(1, duration));
        // The callback hangs off the shadow fade, which has the same duration as the renderer
        // fades. When it runs, the snapshot materials and current effect colors go back on, and
        // reassigning roleDirection restores the shadow material for a right-facing unit.
        tween.AppendCallback(() =>
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].material = oldMatList[i];
                renderers[i].material.color = matColorList[i];
            }
            roleDirection = roleDirection;
        });
    }

    public void RoleFadeOut(float duration)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            // Each instance material is raised one render-queue step before fading, which changes
            // its draw order against other geometry while it is translucent.
            renderers[i].material.renderQueue = renderers[i].material.renderQueue + 1;
            renderers[i].material.DOFade(0, duration);
        }
        ShadowSkinnedMeshRenderer.material.renderQueue = ShadowSkinnedMeshRenderer.material.renderQueue + 1;
        DG.Tweening.Sequence tween = DG.Tweening.DOTween.Sequence();
        tween.Append(ShadowSkinnedMeshRenderer.material.DOFade(0, duration));
        // Once the shadow has faded out, the unit moves to the invisible layer so it stays hidden
        // even if its alpha changes later.
        tween.AppendCallback(() =>
        {
            SetRoleVisible(false);
        });
    }
    #endregion

    /// <summary>
    /// Starts an effect asset tied to a skill process; the third argument is true here and false in
    /// CreateWaitAndDenfense, which passes no process. Both do nothing before CreateOver has built
    /// the effect controller.
    /// </summary>
    public void CreateEffect(string fxName, BaseProcess skillPro)
    {
        if (_effectController != null)
        {
            _effectController.StartEffectByAsset(fxName, skillPro, true);
        }
    }

    public void CreateWaitAndDenfense(string fxName)
    {
        if (_effectController != null)
        {
            _effectController.StartEffectByAsset(fxName, null, false);
        }
    }

    /// <summary>
    /// 生成角色
    /// </summary>
    /// <param name="combatDelegate">委托</param>
    /// <param name="res">角色资源</param>
    /// <param name="roleData">角色数据</param>
    public void CreateRole(CombatManager combatDelegate, Resource res, CombatRoleData roleData)
    {
        // Battle entry point: stores the resource, delegate and server data, creates the buff
        // controller, then loads the model asynchronously. Everything that needs the model happens
        // in CreateModelOver.
        _roleResource = res;
        _combatDelegate = combatDelegate;
        _roleData = roleData;
        _buffController = new BuffController(this);

        if (roleData.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
        {
            // A boss's ModelPos scale is 1.2 × 1.5 = 1.8 on each axis; StopSmaller and
            // DOResetSmaller return to this same value.
            ModelPos.localScale = DEFAULT_SCALE * 1.5f;
        }
        CreateModel(res.animation, CreateModelOver);
    }

    private void CreateOver()
    {
        // Old beans are destroyed before a fresh list is started, so CreateApSlider only ever sees
        // beans it created itself.
        TransFormUtil.DestroyChildren(Engry);
        _engryBeanList = new List<GameObject>();
        CreateHpSlider();
        CreateApSlider();

        //创建动画控制器
        _effectController = new EffectController(this);
        // The material snapshot has to come after GetModel has set _modelCollect and parented the
        // model, because renderers scans ModelPos and excludes the shadow renderer.
        InitMaterial();
        // The animation controller wraps the animator set up in GetModel; its state callbacks come
        // back to this class, which forwards them to the audio and effect controllers.
        _animationController = new AnimationController(_roleAnimator);
        _animationController.onStateEnter = OnStateEnter;
        _animationController.onStateExit = OnStateExit;
        _animationController.onStateUpdate = OnStateUpdate;
        _animationController.onRoleStateExit = OnRoleStateExit;
        //创建动画控制器
        _audioController = new AudioController(this);
        _arrowList = new Dictionary<string, GameObject>();
        // The arrow map and blood queue are created only here and in TransformRoleModel.
        _bloodQueue = new Queue<BloodTextInfo>();
        Level.text = _roleData.level.ToString();
        // Every unit starts on the stand animation once it is built.
        PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
    }

    /// <summary>
    /// Runs after the model has loaded; the combat view receives an event named
    /// "AddRoleToCombatMap" with this unit's id appended.
    /// </summary>
    private void CreateModelOver()
    {
        CreateOver();
        Log.Debug("AddRoleToCombatMap------------------------------------->", _roleData.id);
        // The event name carries the id, so a listener waits for one specific unit rather than any
        // unit.
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject, "AddRoleToCombatMap" + _roleData.id);
    }

    /// <summary>
    /// Same as the battle CreateRole but with no boss scaling. The completion keeps the unit hidden
    /// and announces it with the "ActionLoadResource" event instead.
    /// </summary>
    public void CreateRoleForm(CombatManager combatDelegate, Resource res, CombatRoleData roleData)
    {
        this._roleResource = res;
        this._combatDelegate = combatDelegate;
        _roleData = roleData;
        _buffController = new BuffController(this);
        CreateModel(res.animation, CreateRoleFormModelOver);
    }
    public void CreateRoleFormModelOver()
    {
        // The unit is hidden before CreateOver, so it stays invisible until something calls
        // SetRoleVisible or a fade-in.
        SetRoleVisible(false);
        CreateOver();
        Log.Debug("ActionLoadResource------------------------------------->", _roleData.id);
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject, "ActionLoadResource" + _roleData.id);
    }

    /// <summary>
    /// Loads the second form's model into _roleFormModel on the invisible layer. Nothing is swapped
    /// yet; TransformRoleModel performs the swap, and the same "ActionLoadResource" event signals
    /// that the load has finished.
    /// </summary>
    public void ChangeForm(Resource res, CombatRoleData roleData)
    {
        _roleFormResource = res;
        _roleFormData = roleData;
        CreateFormModel(res.animation, ChangeModelOver);
    }

    private void ChangeModelOver()
    {
        Log.Debug("ActionLoadResource------------------------------------->", _roleData.id);
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject, "ActionLoadResource" + _roleData.id);
    }

    /// <summary>
    /// Swaps in the model loaded by ChangeForm. Audio is stopped, the old model is replaced, and
    /// the form's data and resource become current, so IsDead, GetRoleData and the HUD read the new
    /// form from here on. Controllers, arrow map and blood queue are rebuilt, which drops any
    /// queued texts.
    /// </summary>
    public void TransformRoleModel()
    {
        StopAllRoleAudio();
        SetFormModel();
        _roleData = _roleFormData;
        _roleResource = _roleFormResource;
        //创建动画控制器
        _animationController = new AnimationController(_roleAnimator);
        _animationController.onStateEnter = OnStateEnter;
        _animationController.onStateExit = OnStateExit;
        _animationController.onStateUpdate = OnStateUpdate;
        _animationController.onRoleStateExit = OnRoleStateExit;
        _audioController = new AudioController(this);
        _effectController = new EffectController(this);
        _arrowList = new Dictionary<string, GameObject>();
        _bloodQueue = new Queue<BloodTextInfo>();
        Level.text = _roleData.level.ToString();
        // HP, AP beans and material snapshots are rebuilt a frame later. Destroy only takes effect
        // at the end of the frame, so the old model's renderers would still be found under
        // ModelPos if InitMaterial ran now.
        StartCoroutine(NextFrameResetRoleModel());
    }

    IEnumerator NextFrameResetRoleModel()
    {
        // Yielding 0 resumes on the next frame.
        yield return 0;

        SyncHpProcess(_roleData.hp, _roleData.maxHp);
        TransFormUtil.DestroyChildren(Engry);
        _engryBeanList = new List<GameObject>();
        CreateApSlider();
        InitMaterial();
        PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        // Sends the form-change-end event through the normal callback path, after stand has
        // started, so the delegate sees the new form ready.
        RoleAnimationCallBack(Constant.ROLE_SKILL_FORMCHANGE_END);
    }

    void SetFormModel()
    {
        if (_roleModel != null)
        {
            // Destroy is deferred to the end of the frame; the cached anchors and renderer list
            // are cleared below so nothing reads the old model afterwards.
            GameObject.Destroy(_roleModel);
        }
        _statusBarPoint = null;
        _middleCenterPoint = null;
        _bottomCenterPoint = null;
        _topCenterPoint = null;
        _renderers = null;
        // The same parenting, layer and animator setup as GetModel, applied to the form model.
        _roleFormModel.transform.SetParent(ModelPos, false);
        _modelCollect = _roleFormModel.GetComponent<ModelCollect>();
        // 设置Layer
        TransfromUtils.SetTransforLayer(_roleFormModel, "Fight");
        // ModelEventCollect on the model sends its animation events back to this unit as the
        // receiver.
        _roleFormModel.AddComponent<ModelEventCollect>().eventReceiver = this;
        _roleModel = _roleFormModel;
        _roleAnimator = _roleFormModel.GetComponent<Animator>();
        SetRoleAnimator();
    }

    /// <summary>
    /// 加载资源，关卡中的角色
    /// </summary>
    /// <param name="res"></param>
    /// <param name="cb"></param>
    public void CreateRole(Resource res, Action cb)
    {
        // Level-scene entry point with no combat delegate or server data. The model is set up
        // through CreateModelOver2 before the caller's callback runs, so the caller receives a
        // unit whose controllers already exist.
        _roleResource = res;
        _buffController = new BuffController(this);
        Action _cb = () =>
        {
            CreateModelOver2();
            cb();
        };
        CreateModel(res.animation, _cb);
    }

    private void CreateModelOver2()
    {
        // In this mode the shadow is turned off and no HUD, AP beans, arrow map or blood queue are
        // created.
        _modelCollect.shadowRenderer.gameObject.SetActive(false);
        //创建动画控制器
        _effectController = new EffectController(this);
        InitMaterial();
        _animationController = new AnimationController(_roleAnimator);
        _animationController.onStateEnter = OnStateEnter;
        _animationController.onStateExit = OnStateExit;
        _animationController.onStateUpdate = OnStateUpdate;
        _animationController.onRoleStateExit = OnRoleStateExit;
        //创建动画控制器
        _audioController = new AudioController(this);
        transform.position.Scale(Vector3.zero);
    }

    public void CreateHpSlider()
    {
        // The fill sprite depends on the side the server data says the unit faces, giving the two
        // sides different bars.
        UIUtils.SetSprite(Hp.fillRect.GetComponent<Image>(), _roleData.direction == RoleDirection.ROLE_DIRECTION_RIGHT ? "battle_bloodbar_1" : "battle_bloodbar_2");
        Hp.value = 1f;
        // Setting 1 first and then syncing makes the bar start full before the real ratio is
        // written.
        SyncHpProcess(_roleData.hp, _roleData.maxHp);
        // The HUD starts hidden; some later call with a visible state is needed to show it.
        SetHpApProgressVisible(HpApProgressState.INVISIBLE);
    }

    public void CreateApSlider()
    {
        // With no server data there is no maxAp to build from, so no beans are created.
        if (_roleData == null)
        {
            return;
        }
        // One bean per point of maxAp; for maxAp 4, four beans are cloned under Engry and shown.
        for (int i = 0; i < _roleData.maxAp; i++)
        {
            GameObject go = Instantiate(EngryBean, Engry);
            go.SetActive(true);

            _engryBeanList.Add(go);
        }
        // Lights the beans for the current ap; this needs _engryBeanList to exist, which the
        // callers create just before.
        SyncApProcess(_roleData.ap, _roleData.maxAp);
    }

    /// <summary>
    /// Replaces this unit's data with a fresh server snapshot, reparents it to the cell at the
    /// data's x,y and snaps it to that cell's origin. The cell's cellObj is only set to this unit
    /// while hp is above 0, so a dead unit does not claim its cell. The HUD is then moved to the
    /// new screen position.
    /// </summary>
    public void SyncCombatRoleData(CombatRoleData syncRoleData)
    {
        _roleData = syncRoleData;
        HexCell targetHex = HexMap.GetHexCell(new ICoord(_roleData.x, _roleData.y));
        if (targetHex != null)
        {
            TransfromUtils.SetParentAndReset(targetHex.transform, transform);
            belongHexCell = targetHex;
            if (_roleData.hp > 0)
            {
                targetHex.cellObj = gameObject;
            }
            // Facing is reset to the server direction each time the unit is resynced onto a cell.
            roleDirection = GetRoleDirection();
        }

        var hudPos = RoleBaseTool.WorldPositionToCanvasPosition(fightCamera, frontUICanvas, status_bar_point.position);
        ((canvas.transform) as RectTransform).anchoredPosition = hudPos;
    }

    /// <summary>
    /// 同步位置
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SyncRolePosition(int x, int y)
    {
        // Frees the previous cell first; if x,y maps to no cell, the unit keeps its parent and
        // belongHexCell becomes null.
        if (belongHexCell != null)
        {
            HexCell oldCoord = belongHexCell;
            oldCoord.cellObj = null;
        }
        HexCell hexCell = HexMap.GetHexCell(new ICoord(x, y));
        if (hexCell != null)
        {
            TransfromUtils.SetParentAndReset(hexCell.transform, transform);
            hexCell.cellObj = gameObject;
        }
        // The server facing is applied only on the first placement, when the unit had no cell yet,
        // so later moves keep whatever facing the unit had.
        if (belongHexCell == null)
        {
            roleDirection = GetRoleDirection();
        }
        belongHexCell = hexCell;
    }

    /// <summary>
    /// 同步位置
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void SetTemplatePosition(int x, int y)
    {
        // Places the unit visually on a cell without touching any cell's cellObj or belongHexCell.
        HexCell hexCell = HexMap.GetHexCell(new ICoord(x, y));
        if (hexCell != null)
        {
            TransfromUtils.SetParentAndReset(hexCell.transform, transform);
        }
    }

    /// <summary>
    /// Hiding also hides the HUD, though a FORCE_INVISIBLE state stays as it is; showing restores
    /// only the model layer and leaves the HUD alone.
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
            SetHpApProgressVisible(HpApProgressState.INVISIBLE);
        }
    }

    public void SetHpApProgressVisible(HpApProgressState _state)
    {
        // While FORCE_INVISIBLE holds, only FORCE_VISIBLE gets through. For example, a move
        // completion asking for VISIBLE is ignored until DOResetSmaller forces the bar back.
        if (hpApProgressState == HpApProgressState.FORCE_INVISIBLE && _state != HpApProgressState.FORCE_VISIBLE)
        {
            return;
        }

        hpApProgressState = _state;

        // Every accepted state change hides the death marker; callers wanting it shown must call
        // SetDeadPredictVisible afterwards.
        SetDeadPredictVisible(false);

        if (hpApProgressState == HpApProgressState.INVISIBLE
            || hpApProgressState == HpApProgressState.FORCE_INVISIBLE)
        {
            canvas.gameObject.SetActive(false);
        }
        else
        {
            //显示HUD
            canvas.gameObject.SetActive(true);
            // The visible states snap the HUD to the status bar point once. Only
            // VISIBLE_AND_FOLLOW keeps tracking it each frame in Update.
            Vector3 hudPos = RoleBaseTool.WorldPositionToCanvasPosition(fightCamera, frontUICanvas, status_bar_point.position);
            ((canvas.transform) as RectTransform).anchoredPosition = hudPos;
        }
    }

    public void SetDeadPredictVisible(bool visible)
    {
        DeadPredict.SetActive(visible);
    }

    /// <summary>
    /// Re-projects the status bar point into FrontUICanvas each frame so the HUD follows a moving
    /// or animating unit.
    /// </summary>
    private void Update()
    {
        if (hpApProgressState == HpApProgressState.VISIBLE_AND_FOLLOW)
        {
            //显示HUD
            var hudPos = RoleBaseTool.WorldPositionToCanvasPosition(fightCamera, frontUICanvas, status_bar_point.position);
            ((canvas.transform) as RectTransform).anchoredPosition = hudPos;
        }
    }

    #region 动画控制


    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="name">animator中的动画名字</param>
    /// 没有特定需求 normalizedTime 请不要填写
    public void PlayAnimationByName(string name, float normalizedTime = float.NegativeInfinity)
    {
        // Starting die marks the unit as dying, which blocks the delayed idle, and hides the
        // common effects around the unit.
        if (name.Equals(Constant.ROLE_ANIMATION_DIE))
        {
            _dieAnimationPlay = true;
            SetCommonEffectVisible(false);
        }
        if (_animationController != null)
        {
            // The unit id, or 0 with no server data, goes to the animation controller along with
            // the name and start time.
            _animationController.PlayAnimation(name, normalizedTime, _roleData == null ? 0 : _roleData.id);
        }
        if (_shadowAnimator != null)
        {
            // The shadow animator, when present, switches instantly (zero transition) to the state
            // of the same name on layer 0.
            _shadowAnimator.CrossFade(name, 0, 0, normalizedTime);
        }
    }

    private Coroutine _idleCoroutine;

    /// <summary>
    /// Schedules one idle_1 variation five seconds later, but only when the model has such a clip.
    /// StopRoleIdle cancels it, and calling this again without stopping leaves the earlier
    /// coroutine running.
    /// </summary>
    public void WaitRoleIdle()
    {
        if (ContainAnimation(Constant.ROLE_ANIMATION_IDLE_1))
        {
            _idleCoroutine = StartCoroutine(StartIdle(5));
        }
    }
    /// <summary>
    /// 停止idle动画
    /// </summary>
    public void StopRoleIdle()
    {
        if (_idleCoroutine != null)
        {
            StopCoroutine(_idleCoroutine);
            _idleCoroutine = null;
        }
    }
    private IEnumerator StartIdle(int random)
    {
        yield return new WaitForSeconds(random);
        // Conditions are checked again after the wait: the unit may have started dying, had its
        // animator paused, or changed form in the meantime.
        if (!_dieAnimationPlay && _roleAnimator.enabled && ContainAnimation(Constant.ROLE_ANIMATION_IDLE_1))
        {
            PlayAnimationByName(Constant.ROLE_ANIMATION_IDLE_1);
        }
    }

    /// <summary>
    /// 角色动画事件回调
    /// </summary>
    public void RoleAnimationCallBack(string eventName, object eventParams = null)
    {
        // Every animation, move and skill event goes through here. Nothing is sent once the unit
        // is destroyed; before that the event goes to the delegate with this unit's id.
        if (isDestroy)
        {
            return;
        }
        if (_combatDelegate != null)
        {
            _combatDelegate.RoleAnimationEventCallBack(eventName, _roleData.id, eventParams);
        }
        // attack, die and skill events are also broadcast to the hero-detail UI, which works
        // without a combat delegate.
        if (Constant.ROLE_ANIMATION_ATTACK == eventName ||
            Constant.ROLE_ANIMATION_DIE == eventName ||
            Constant.ROLE_ANIMATION_SKILL == eventName)
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, eventName);
        }
    }

    /// <summary>
    /// 暂停角色动画
    /// </summary>
    public void PauseAllAnimation()
    {
        // Pausing disables the animator components, which freezes pose and animation events;
        // ResumeAllAnimation and RemoveAllBuff switch them back on.
        _roleAnimator.enabled = false;
        if (_shadowAnimator != null)
        {
            _shadowAnimator.enabled = false;
        }
    }

    /// <summary>
    /// 恢复角色动画
    /// </summary>
    public void ResumeAllAnimation()
    {
        _roleAnimator.enabled = true;
        if (_shadowAnimator != null)
        {
            _shadowAnimator.enabled = true;
        }
    }

    #endregion

    #region 数值血条
    /// <summary>
    /// Writes the ratio to the slider and stores hp and maxHp back into the unit's data. Nonzero
    /// values are kept away from the ends: 1/100 shows as 0.05 and 99/100 shows as 0.95, so a
    /// wounded unit never looks full and a living one never looks empty. Exactly 0 and 1 are left
    /// unchanged. A maxHp of 0 gives the float division infinity or NaN.
    /// </summary>
    public void SyncHpProcess(int hp, int maxHp)
    {
        float value = hp / (float)maxHp;
        if (value < 0.05 && value > 0)
        {
            value = 0.05f;
        }
        if (value > 0.95f && value < 1)
        {
            value = 0.95f;
        }
        Hp.value = value;
        _roleData.hp = hp;
        _roleData.maxHp = maxHp;
    }

    /// <summary>
    /// 同步怒气
    /// </summary>
    /// <param name="ap"></param>
    /// <param name="maxAp"></param>
    public void SyncApProcess(int ap, int maxAp)
    {
        // Stores the values first, then lights bean i when i + 1 <= ap. With ap 2 and four beans,
        // beans 0 and 1 are lit and 2 and 3 are dark. maxAp is stored but the bean count does not
        // change here.
        _roleData.ap = ap;
        _roleData.maxAp = maxAp;
        for (int i = 0; i < _engryBeanList.Count; ++i)
        {
            GameObject item = _engryBeanList[i];
            if (i + 1 <= _roleData.ap)
            {
                item.transform.Find("Image/Image").gameObject.SetActive(true);
            }
            else
            {
                item.transform.Find("Image/Image").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toggles the "Image/Image_role" child on every bean at once, unlike SyncApProcess, which goes
    /// by index.
    /// </summary>
    public void ApFullBlink(bool isBlink)
    {
        for (int i = 0; i < _engryBeanList.Count; ++i)
        {
            GameObject item = _engryBeanList[i];
            item.transform.Find("Image/Image_role").gameObject.SetActive(isBlink);
        }
    }
    #endregion

    #region buff系统

    /// <summary>
    /// 加载buff动画
    /// </summary>
    /// <param name="buffCode"></param>
    public void AddBuffByName(string buffCode, string buffPrefabName = "", float scale = 1)
    {
        // The buff methods below hand off to the BuffController created in CreateRole or
        // CreateRoleForm.
        _buffController.AddBuffByAsset(buffCode, buffPrefabName, scale);
    }

    public void AddBuffByGameobject(string key, string buffObj, string animationName, string point = "middle_center_point")
    {
        // The buff attaches to the named model anchor; GetPoint gives null when the model has no
        // such child.
        Transform t = GetPoint(point);
        _buffController.AddBuffByGameobject(key, buffObj, animationName, t);
    }

    public void SetBuffState(string buffCode, BuffState buffState)
    {
        _buffController.SetBuffState(buffCode, buffState);
    }

    public void SetBuffVisible(string buffCode, bool visible)
    {
        _buffController.SetBuffVisible(buffCode, visible);
    }

    public void PlayerBuffAnimation(string key, string animationName)
    {
        _buffController.PlayBuffAnimation(key, animationName);
    }

    /// <summary>
    /// 删除buff动画
    /// </summary>
    /// <param name="buffCode"></param>
    public void RemoveBuffByName(string buffCode)
    {
        _buffController.RemoveBuff(buffCode);
    }
    /// <summary>
    /// 删除全部buff动画
    /// </summary>
    public void RemoveAllBuff()
    {
        // Besides clearing buffs, this undoes every material effect, the stone flag, temporary
        // facing and animator pause, putting the unit back in its plain state.
        _buffController.RemoveAllBuff();
        ResetMaterial();
        _isStone = false;
        roleDirection = GetRoleDirection();
        ResumeAllAnimation();
    }
    #endregion

    #region 角色置灰
    /// <summary>
    /// 开启角色置灰
    /// </summary>
    public void StartStoneGray()
    {
        // Assigns a shader found by name to each renderer's instance material and sets its
        // _GrayColor to gray; ResetMaterial undoes it by putting the snapshot materials back.
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].material.shader = Shader.Find("NorroRix/ShiHua01");
            renderers[i].material.SetColor("_GrayColor", Color.gray);
        }
        _isStone = true;
    }

    /// <summary>
    /// 关闭角色置灰
    /// </summary>
    public void StopStoneGray()
    {
        ResetMaterial();
        // Facing is reapplied only for a living unit that was stoned and now faces away from its
        // server direction.
        if (!IsDead() && _isStone && roleDirection != GetRoleDirection())
        {
            roleDirection = GetRoleDirection();
        }
        _isStone = false;
    }
    #endregion

    #region 角色冰冻效果

    /// <summary>
    /// 开启角色冰冻
    /// </summary>
    public void StartFrozen()
    {
        // The renderer's texture is read before the swap because assigning the shared frozen
        // material replaces it. Putting the texture back keeps the unit's own skin under the
        // frozen look.
        _isStone = true;
        for (int i = 0; i < renderers.Count; i++)
        {
            Log.Debug("renderers[i].material：" + renderers[i].material.mainTexture);
            Texture texture = renderers[i].material.mainTexture;
            renderers[i].material = frozenMat;
            renderers[i].material.mainTexture = texture;
        }
    }

    /// <summary>
    /// 关闭角色时停效果
    /// </summary>
    public void StopTimeStop()
    {
        // Undoes StartTimeStop and, like StopFrozen, reapplies server facing only when it differs.
        ResetMaterial();
        _isStone = false;

        if (roleDirection != GetRoleDirection())
        {
            roleDirection = GetRoleDirection();
        }
    }

    /// <summary>
    /// 开启角色时停
    /// </summary>
    public void StartTimeStop()
    {
        // Same texture-preserving swap as StartFrozen, using the gold material.
        _isStone = true;
        for (int i = 0; i < renderers.Count; i++)
        {
            Log.Debug("renderers[i].material：" + renderers[i].material.mainTexture);
            Texture texture = renderers[i].material.mainTexture;
            renderers[i].material = goldMat;
            renderers[i].material.mainTexture = texture;
        }
    }

    /// <summary>
    /// 关闭角色冰冻效果
    /// </summary>
    public void StopFrozen()
    {
        ResetMaterial();
        _isStone = false;

        if (roleDirection != GetRoleDirection())
        {
            roleDirection = GetRoleDirection();
        }
    }
    #endregion

    #region 角色虚无
    /// <summary>
    /// 开启角色虚无
    /// </summary>
    public void StartNihility()
    {
        // Sets alpha to 0.5 on each renderer's current color and records it in matColorList, so a
        // later RoleFadeIn brings back the half-transparent look instead of the original.
        for (int i = 0; i < renderers.Count; i++)
        {
            Color color = renderers[i].material.color;
            color.a = 0.5f;
            renderers[i].material.color = color;
            matColorList[i] = color;
        }
        // The shadow's half alpha starts from the snapshot shadow color rather than the current
        // one, so calling this twice does not halve it again.
        Color shadowColor = oldShadowMat.color;
        shadowColor.a = 0.5f;
        ShadowSkinnedMeshRenderer.material.color = shadowColor;
    }

    /// <summary>
    /// 关闭角色虚无效果
    /// </summary>
    public void StopNihility()
    {
        // Reassigning facing restores the shadow material for a right-facing unit; ResetMaterial
        // then puts back each renderer's snapshot material and original color.
        roleDirection = roleDirection;
        ResetMaterial();
    }
    #endregion

    #region 镜像-镜像者、幻象
    /// <summary>
    /// Overwrites RGB with a fixed purple tint (0.7, 0.5, 0.8) while keeping alpha, records it in
    /// matColorList, and grays the shadow to 0.6 starting from the snapshot shadow color.
    /// </summary>
    public void StartMirror()
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            Color color = renderers[i].material.color;
            color.r = 0.7f;
            color.g = 0.5f;
            color.b = 0.8f;
            renderers[i].material.color = color;
            matColorList[i] = color;
        }
        Color sha = oldShadowMat.color;
        sha.r = 0.6f;
        sha.g = 0.6f;
        sha.b = 0.6f;
        ShadowSkinnedMeshRenderer.material.color = sha;
    }

    public void StopMirror()
    {
        roleDirection = roleDirection;
        ResetMaterial();
    }
    #endregion

    #region 角色缩小
    /// <summary>
    /// 开启角色缩小
    /// </summary>
    public void StartSmaller(float scale)
    {
        // Scales ModelPos relative to the 1.2 base, not to its current scale: 0.5 gives 0.6 even
        // on a boss.
        ModelPos.localScale = DEFAULT_SCALE * scale;
    }

    /// <summary>
    /// Base ModelPos scale for every unit; bosses use 1.5 times this.
    /// </summary>
    private static readonly Vector3 DEFAULT_SCALE = new Vector3(1.2f, 1.2f, 1.2f);
    /// <summary>
    /// 关闭角色缩小效果
    /// </summary>
    public void StopSmaller()
    {
        // Restores the creation scale: 1.2 for normal units and 1.8 for bosses.
        float bossScale = 1;
        if (_roleData != null && _roleData.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
        {
            bossScale = 1.5f;
        }
        ModelPos.localScale = DEFAULT_SCALE * bossScale;
    }

    /// <summary>
    /// 设置角色的PlayPos缩放，缩小效果
    /// </summary>
    public void DOStartSmaller(float scale, float duration)
    {
        // Tweened version of StartSmaller.
        ModelPos.DOScale(DEFAULT_SCALE * scale, duration);
    }

    public void DOResetSmaller(float duration)
    {
        float bossScale = 1;
        if (_roleData != null && _roleData.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
        {
            bossScale = 1.5f;
        }

        // Tweens back to the creation scale, then forces the HUD visible, which also clears any
        // FORCE_INVISIBLE.
        DG.Tweening.Sequence tween = DG.Tweening.DOTween.Sequence();
        tween.Append(ModelPos.DOScale(DEFAULT_SCALE * bossScale, duration));
        tween.AppendCallback(() =>
        {
            SetHpApProgressVisible(HpApProgressState.FORCE_VISIBLE);
        });
    }
    #endregion


    #region 角色狂暴
    /// <summary>
    /// 开启角色狂暴
    /// </summary>
    public void StartCrazy()
    {
        // Tints red by forcing RGB to (1, 0.6, 0.6) and records it in matColorList; the shadow is
        // left alone. StopCrazy undoes it the same way as StopNihility.
        for (int i = 0; i < renderers.Count; i++)
        {
            Color color = renderers[i].material.color;
            color.r = 1f;
            color.g = 0.6f;
            color.b = 0.6f;
            renderers[i].material.color = color;
            matColorList[i] = color;
        }
    }

    /// <summary>
    /// 关闭角色狂暴
    /// </summary>
    public void StopCrazy()
    {
        roleDirection = roleDirection;
        ResetMaterial();
    }
    #endregion

    #region 创建飘血
    /// <summary>
    /// 增加战斗回合数值显示
    /// </summary>
    /// <param name="hpTip"></param>
    /// <param name="immediate"></param>
    public void PlayTipsAndBlood(SkillTip hpTip, bool immediate = false)
    {
        // immediate shows the text now; otherwise it joins the queue and waits its turn in
        // FixedUpdate. The tip's color value is cast straight to BloodTextColor.
        if (immediate)
        {
            ImmediateAddBloodText(hpTip.text, hpTip.playAnim, (BloodTextColor)hpTip.color);
        }
        else
        {
            AddBloodText(hpTip.text, hpTip.playAnim, (BloodTextColor)hpTip.color);
        }
    }

    private void MakeBloodText(BloodTextInfo bloodTextInfo)
    {
        // Each text gets a container from the object factory and a freshly added BloodText
        // component, placed on FrontUICanvas at the status bar point's screen position.
        GameObject go = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("BloodContainer");
        BloodText bloodText = go.AddComponent<BloodText>();
        go.transform.SetParent(GameObject.Find("FrontUICanvas").transform, false);
        TransfromUtils.SetTransforLayer(go, "FontUI");
        var hudPos = RoleBaseTool.WorldPositionToCanvasPosition(fightCamera, frontUICanvas, status_bar_point.position);
        (go.transform as RectTransform).anchoredPosition = hudPos;

        // The animation starts before the color and text are set, within the same frame.
        bloodText.PlayAnimation(bloodTextInfo.playAnim);
        bloodText.SetTextColor(bloodTextInfo.color);
        bloodText.BloodLabel.text = bloodTextInfo.bloodText;

        // The container is destroyed after one second whatever its animation length.
        Destroy(go, 1);
    }
    public void ImmediateAddBloodText(string text, BloodTextAnim playAnim = BloodTextAnim.NORMAL_FLY, BloodTextColor color = BloodTextColor.RED)
    {
        BloodTextInfo bloodTextInfo = new BloodTextInfo(text, playAnim, color);
        MakeBloodText(bloodTextInfo);
    }

    /// <summary>
    /// Only queues; if the queue has not been created yet, as in the level-scene CreateRole path,
    /// this throws.
    /// </summary>
    public void AddBloodText(string text, BloodTextAnim playAnim = BloodTextAnim.NORMAL_FLY, BloodTextColor color = BloodTextColor.RED)
    {
        BloodTextInfo bloodTextInfo = new BloodTextInfo(text, playAnim, color);
        _bloodQueue.Enqueue(bloodTextInfo);
    }
    #endregion

    /// <summary>
    /// 获取角色Animator
    /// </summary>
    /// <returns></returns>
    public Animator GetRoleAnimator()
    {
        return _roleAnimator;
    }

    public bool IsStone()
    {
        return _isStone;
    }

    public bool IsDead()
    {
        // A unit counts as dead at hp 0 or below; this needs server data to be present.
        return _roleData.hp <= 0;
    }

    /// <summary>
    /// 获取角色数据
    /// </summary>
    /// <returns></returns>
    public CombatRoleData GetRoleData()
    {
        return _roleData;
    }

    public Resource GetRoleResource()
    {
        return _roleResource;
    }

    /// <summary>
    /// The factory hands the model back asynchronously; GetModel attaches it before the caller's
    /// completion runs.
    /// </summary>
    void CreateModel(string modelName, Action _cb)
    {
        Action<GameObject> _cbTest = (_go) =>
        {
            GetModel(_go);
            _cb();
        };
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(modelName, _cbTest);
    }

    void CreateFormModel(string modelName, Action _cb)
    {
        Action<GameObject> _cbTest = (_go) =>
        {

            _roleFormModel = _go;
            // The form model starts on the invisible layer and is not parented yet; SetFormModel
            // moves it under ModelPos.
            TransfromUtils.SetTransforLayer(_roleFormModel, "FightInvisible");
            _cb();
        };
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(modelName, _cbTest);
    }

    private void GetModel(GameObject obj)
    {
        // If the unit was destroyed while its model was loading, the model is thrown away and no
        // completion runs, because _cb is called only after GetModel returns from the lambda in
        // CreateModel, which then touches destroyed state.
        if (isDestroy)
        {
            Destroy(obj);
            return;
        }

        // Parenting with worldPositionStays false keeps the prefab's local offsets relative to
        // ModelPos.
        obj.transform.SetParent(ModelPos, false);
        _modelCollect = obj.GetComponent<ModelCollect>();
        // 设置Layer
        TransfromUtils.SetTransforLayer(obj, "Fight");

        // ModelEventCollect sends animation events from the model to this unit (the
        // IAnimationEvent methods such as attack_hurt).
        obj.AddComponent<ModelEventCollect>().eventReceiver = this;
        _roleModel = obj;
        _roleAnimator = obj.GetComponent<Animator>();
        SetRoleAnimator();
    }

    /// <summary>
    /// Takes the sharedMaterial and its color for each renderer so later resets restore the asset
    /// material, not a modified instance. oldShadowMat is what the roleDirection setter puts back
    /// when facing right.
    /// </summary>
    private void InitMaterial()
    {
        oldMatList = new Material[renderers.Count];
        matColorList = new Color[renderers.Count];
        for (int i = 0; i < renderers.Count; i++)
        {
            oldMatList[i] = renderers[i].sharedMaterial;
            matColorList[i] = renderers[i].sharedMaterial.color;
        }
        oldShadowMat = ShadowSkinnedMeshRenderer.sharedMaterial;
    }

    /// <summary>
    /// 包含动画
    /// </summary>
    /// <param name="name">动画名字</param>
    /// <returns></returns>
    private bool ContainAnimation(string name)
    {
        // Linear name match over the model's clip list; with no match, for example a model without
        // idle_1, WaitRoleIdle schedules nothing.
        foreach (var item in _modelCollect.animationClips)
        {
            if (item.name.Equals(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置Animator的AnimatorController
    /// </summary>
    private void SetRoleAnimator()
    {
        // Builds an override controller on the animator's existing controller and swaps in each
        // model clip by name, so one shared state graph plays each model's own clips. A clip whose
        // name matches no original clip has no state to go to.
        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = _roleAnimator.runtimeAnimatorController; //根据animator里现有的动画作为key
        foreach (AnimationClip item in _modelCollect.animationClips)
        {
            overrideController[item.name] = item;
        }
        _roleAnimator.runtimeAnimatorController = overrideController;
        // AlwaysAnimate keeps the animator and its events running even when nothing visible
        // renders the model, such as while it sits on the invisible layer.
        _roleAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

    }

    /// <summary>
    /// Same override pattern as SetRoleAnimator, applied to the shadow animator and the shadow
    /// model's clips; the culling mode is left as it is.
    /// </summary>
    private void SetShadowAnimator()
    {
        AnimatorOverrideController overrideController = new AnimatorOverrideController();
        overrideController.runtimeAnimatorController = _shadowAnimator.runtimeAnimatorController; //根据animator里现有的动画作为key
        foreach (var item in _shadowCollect.animationClips)
        {
            overrideController[item.name] = item;
        }
        _shadowAnimator.runtimeAnimatorController = overrideController;
    }

    /// <summary>
    /// 重置材质
    /// </summary>
    private void ResetMaterial()
    {
        // Restores each renderer's snapshot material and original color. The shadow is not touched
        // here, so the Stop methods reapply facing to handle it.
        for (int i = 0; i < renderers.Count; i++)
        {
            renderers[i].material = oldMatList[i];
            matColorList[i] = oldMatList[i].color;
        }
    }

    /// <summary>
    /// 生成飞行物
    /// </summary>
    /// <param name="arrowName"></param>
    public void CreateArrow(string arrowName, RoleBase beganRole, RoleBase endRole, float speed, float arrowAngle, string beginPoint, string endPoint, bool isSkill, BaseProcess skillPro, int arrowShape = 1)
    {
        // Ballistic projectile: once GetArrow delivers the loaded object, a MoveObject is reused
        // or added and flies it to the target's anchor at the given speed and angle. On arrival
        // arrowCallback reports ARROW_MOVE_END.
        Action<GameObject> _cb = (arrow) =>
        {
            // The load is asynchronous; if this unit's model is gone by then, the projectile is
            // destroyed and no callback goes out.
            if (_roleModel == null)
            {
                Destroy(arrow);
                return;
            }
            arrow.SetActive(true);
            TransfromUtils.SetTransforLayer(arrow.gameObject, "Fight");
            MoveObject moveObject = arrow.GetComponent<MoveObject>();
            if (moveObject == null)
            {
                moveObject = arrow.AddComponent<MoveObject>();
            }
            moveObject.arrowName = arrowName;
            moveObject.skillPro = skillPro;
            moveObject.arrowShape = arrowShape;
            moveObject.StartMove(endRole.GetPoint(endPoint).gameObject, speed, arrowAngle);
            // The arrival callback is set after StartMove has been called.
            moveObject.action = arrowCallback;
        };
        GetArrow(arrowName, beganRole, beginPoint, isSkill, arrowShape, _cb);
    }

    /// <summary>
    /// 生成飞行物，延时
    /// </summary>
    /// <param name="arrowName"></param>
    public void CreateArrow(string arrowName, RoleBase beganRole, RoleBase endRole, float time, float delayTime, float arrowAngle, string beginPoint, string endPoint, bool isSkill, BaseProcess skillPro, int arrowShape = 1)
    {
        // Timed variant: works out the launch speed so the flight takes about time seconds, then
        // starts it after delayTime.
        Action<GameObject> _cb = (arrow) =>
        {
            if (_roleModel == null)
            {
                Destroy(arrow);
                return;
            }
            arrow.SetActive(true);
            MoveObject moveObject = arrow.GetComponent<MoveObject>();
            if (moveObject == null)
            {
                moveObject = arrow.AddComponent<MoveObject>();
            }
            moveObject.arrowName = arrowName;
            moveObject.skillPro = skillPro;
            moveObject.arrowShape = arrowShape;
            moveObject.action = arrowCallback;

            var moveDirection = endRole.GetPoint(endPoint).gameObject.transform.position - moveObject.transform.position;
            // Speed is horizontal distance divided by (time × cos(angle)), so the horizontal part
            // of the speed, speed × cos, covers the distance in time. Example: 6 units, time 2,
            // angle 60° gives 6 / (2 × 0.5) = 6, whose horizontal part 3 covers 6 units in 2 s. An
            // angle of 90° makes the cosine zero.
            var speed = (Mathf.Sqrt(moveDirection.x * moveDirection.x + moveDirection.z * moveDirection.z)) / (time * Mathf.Cos(Mathf.Deg2Rad * arrowAngle));
            // The delay coroutine runs on the APIGame object, so it keeps going even if this
            // unit's own coroutines stop.
            APIGame.Instance().StartCoroutine(StartArrowMove(moveObject, endRole.GetPoint(endPoint), speed, arrowAngle, delayTime));
        };
        GetArrow(arrowName, beganRole, beginPoint, isSkill, arrowShape, _cb);
    }


    private IEnumerator StartArrowMove(MoveObject moveObject, Transform endRoleT, float speed, float arrowAngle, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        moveObject.StartMove(endRoleT.gameObject, speed, arrowAngle);
    }

    /// <summary>
    /// 路径运动
    /// </summary>
    /// <param name="arrowName"></param>
    /// <param name="beganRole"></param>
    /// <param name="path"></param>
    /// <param name="speed"></param>
    /// <param name="beginPoint"></param>
    /// <param name="isSkill"></param>
    /// <param name="skillPro"></param>
    /// <param name="arrowShape"></param>
    public void CreateArrow(string arrowName, RoleBase beganRole, Vector3[] path, float speed, string beginPoint, float duration, bool isSkill, BaseProcess skillPro, int arrowShape = 1)
    {
        // Path projectile: tweens the object through the given world points over duration, and
        // reports each hex cell it passes with ARROW_MOVE_PATH_CHANGE and the end with
        // ARROW_MOVE_END.
        Action<GameObject> _cb = (arrow) =>
        {
            if (_roleModel == null)
            {
                Destroy(arrow);
                return;
            }

            arrow.SetActive(true);
            MoveObject moveObject = arrow.GetComponent<MoveObject>();
            if (moveObject == null)
            {
                moveObject = arrow.AddComponent<MoveObject>();
            }
            moveObject.StartEffect();
            TransfromUtils.SetTransforLayer(arrow.gameObject, "Fight");
            // arrowShape 0 turns the projectile to face the fight camera, like a billboard; other
            // shapes keep their spawn rotation.
            if (arrowShape == 0)
            {
                arrow.transform.LookAt(fightCamera.transform);
            }
            TweenManager.MoveToByPath(arrow.transform, path, duration, p =>
             {
                 // The progress index is taken as the count of points reached, so p points to
                 // path[p - 1]; 0 and values past the path are ignored. Points that fall on no
                 // cell are skipped.
                 if (p > 0 && p <= path.Length)
                 {
                     HexCell nextHexCell = _hexMap.GetHexCell(path[p - 1]);
                     if (nextHexCell != null)
                     {
                         _combatDelegate.ArrowCallBack(Constant.ARROW_MOVE_PATH_CHANGE, _roleData.id, skillPro, nextHexCell.iCoord);
                     }
                 }
             }, p =>
             {
                 // The projectile is destroyed before the end event is sent, so listeners never
                 // see it.
                 Destroy(arrow);
                 _combatDelegate.ArrowCallBack(Constant.ARROW_MOVE_END, _roleData.id, skillPro, arrowName);
             });
        };

        GetArrow(arrowName, beganRole, beginPoint, isSkill, arrowShape, _cb);
    }

    /// <summary>
    /// Straight projectile between two units' anchors. It faces the end anchor, and its duration is
    /// distance / speed: 8 units at speed 4 takes 2 s. It only reports the end.
    /// </summary>
    public void CreateArrow(string arrowName, RoleBase beganRole, RoleBase endRole, float speed, string beginPoint, string endPoint, bool isSkill, BaseProcess skillPro, int arrowShape = 1)
    {
        Action<GameObject> _cb = (arrow) =>
        {
            if (_roleModel == null)
            {
                Destroy(arrow);
                return;
            }
            arrow.SetActive(true);
            TransfromUtils.SetTransforLayer(arrow.gameObject, "Fight");
            List<Vector3> path = new List<Vector3>();
            path.Add(beganRole.GetPoint(beginPoint).position);
            path.Add(endRole.GetPoint(endPoint).position);
            arrow.transform.LookAt(endRole.GetPoint(endPoint).position);
            float distance = UnityEngine.Vector3.Distance(beganRole.GetPoint(beginPoint).position, endRole.GetPoint(endPoint).position);
            TweenManager.MoveToByPath(arrow.transform, path.ToArray(), distance / speed, p =>
             {

             }, p =>
             {
                 Destroy(arrow);
                 _combatDelegate.ArrowCallBack(Constant.ARROW_MOVE_END, _roleData.id, skillPro, arrowName);
             });
        };

        GetArrow(arrowName, beganRole, beginPoint, isSkill, arrowShape, _cb);
    }

    /// <summary>
    /// Lightning or another line-effect chain: an EmissionBase starts at the caster's anchor,
    /// falling back to middle_center_point, and LightningRun then jumps it from target to target.
    /// Start and end point names and per-hop duration are kept in fields shared with LightningRun.
    /// </summary>
    public void CreateLightning(RoleBase beganRole, List<RoleBase> pathRoles, string beginPoint, string endPoint, float duration, BaseProcess skillPro, EmissionBaseType type = EmissionBaseType.lighting)
    {
        // The list is kept by reference and consumed from the front, so the caller's list is empty
        // once the chain finishes.
        this._pathRoles = pathRoles;

        this._lineBeginPoint = beginPoint;
        this._lineEndPoint = endPoint;
        this._lineDuration = duration;

        this._lineBase = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("EmissionBase");
        Transform point = beganRole.GetPoint(beginPoint);
        if (point == null)
        {
            point = beganRole.GetPoint("middle_center_point");
        }
        this._lineBase.transform.localPosition = point.position;
        this._lineBase.transform.localRotation = Quaternion.identity;
        TransfromUtils.SetTransforLayer(this._lineBase, "Fight");

        this._emissionBase = this._lineBase.AddComponent<EmissionBase>();
        this._emissionBase.SetStyle(type);
        // The start point is the first vertex of the emission path; each hop adds another.
        this._emissionBase.AddPath(point);
        LightningRun(skillPro);
    }

    /// <summary>
    /// Recursive chain step. Each call takes the first remaining target, adds its end anchor to the
    /// path, reports LINE_EFFECT_REACH_TARGET with the target's id straight away, and then moves
    /// the line head to it over _lineDuration. When the tween completes, the next step runs. With
    /// three targets the sequence is reach, move, reach, move, reach, move, then cleanup and
    /// LINE_EFFECT_END.
    /// </summary>
    private void LightningRun(BaseProcess skillPro)
    {
        if (this._pathRoles != null && this._pathRoles.Count > 0)
        {
            RoleBase roleItem = this._pathRoles[0];
            this._pathRoles.RemoveAt(0);
            Transform target = roleItem.GetPoint(this._lineEndPoint);
            this._emissionBase.AddPath(target);
            _combatDelegate.ArrowCallBack(Constant.LINE_EFFECT_REACH_TARGET, _roleData.id, skillPro, roleItem.GetRoleData().id);
            Vector3 tPosition = roleItem.GetPoint(this._lineEndPoint).transform.position;
            DG.Tweening.Sequence tween = DG.Tweening.DOTween.Sequence();
            tween.Append(this._lineBase.transform.DOMove(tPosition, this._lineDuration, false));
            // The next hop starts from the tween's callback, which gives the pause between hops.
            tween.AppendCallback(() =>
            {
                LightningRun(skillPro);
            });
        }
        else
        {
            // With no targets left, the component and its object are destroyed before the end
            // event is sent.
            Destroy(this._emissionBase);
            Destroy(this._lineBase);
            LightningCallback(skillPro);
        }
    }

    private void LightningCallback(BaseProcess skillPro)
    {
        _combatDelegate.ArrowCallBack(Constant.LINE_EFFECT_END, _roleData.id, skillPro,null);
    }

    private void arrowCallback(BaseProcess skillPro, GameObject target, string arrowName)
    {
        _combatDelegate.ArrowCallBack(Constant.ARROW_MOVE_END, _roleData.id, skillPro, arrowName);
    }

    /// <summary>
    /// Builds the projectile container: gets "EmissionBase" from the factory, places it at the
    /// start anchor with the middle point as fallback, and loads the visual into its ModelPos. The
    /// callback only runs once that load finishes.
    /// </summary>
    private void GetArrow(string arrowName, RoleBase beganRole, string beginPoint, bool isSkill, int arrowShape, Action<GameObject> _cb)
    {
        //箭头容器
        GameObject getObj = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("EmissionBase");

        Transform bpoint = beganRole.GetPoint(beginPoint);
        if (bpoint == null)
        {
            bpoint = beganRole.GetPoint("middle_center_point");
        }
        Transform point = bpoint.transform;
        getObj.transform.position = point.position;
        getObj.transform.rotation = Quaternion.identity;

        // The container's x scale is mirrored against the unit's facing, positive when facing left
        // and negative when facing right.
        Vector3 originScale = getObj.transform.localScale;
        if (_roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
        {
            originScale.x = Mathf.Abs(originScale.x);
        }
        else if (_roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT)
        {
            originScale.x = -Mathf.Abs(originScale.x);
        }
        getObj.transform.localScale = originScale;

        Transform modelPos = getObj.transform.Find("ModelPos");
        // arrowShape 0 clears the inner ModelPos rotation so the visual starts unrotated.
        if (arrowShape == 0)
        {
            modelPos.localRotation = Quaternion.Euler(0, 0, 0);
        }
        // Skill projectiles load an effect asset and instantiate its prefab on the FightEffect
        // layer. Other projectiles load an animated model, give it the same override-controller
        // clip swap as a unit, and start it at the start state from time 0.
        if (isSkill)
        {

            Action<EffectScriptableObject> _cbTest = (_obj) =>
            {
                GameObject _cobj = Instantiate(_obj.EffectPrefab, modelPos, false);
                TransfromUtils.SetTransforLayer(_cobj, "FightEffect");
                _cb(getObj);
            };
            assetManager.AssetManager.Instance.GetAsset<EffectScriptableObject>(arrowName, _cbTest);
        }
        else
        {
            Action<GameObject> _cbTest = (model) =>
            {
                model.transform.SetParent(modelPos, false);
                Animator anim = model.GetComponent<Animator>();
                ModelCollect modelCollect = model.GetComponent<ModelCollect>();
                AnimatorOverrideController overrideController = new AnimatorOverrideController();
                overrideController.runtimeAnimatorController = anim.runtimeAnimatorController; //根据animator里现有的动画作为key
                foreach (AnimationClip item in modelCollect.animationClips)
                {
                    overrideController[item.name] = item;
                }
                anim.runtimeAnimatorController = overrideController;
                anim.Play(Constant.ROLE_ANIMATION_START, 0, 0);
                _cb(getObj);
            };
            gameObjectFactory.GameObjectFactory.Instance.GetGameObject(arrowName, _cbTest);
        }
    }
    /// <summary>
    /// State for the hook skill shared between ReleaseDeadlyHook, the StartSkill coroutine and its
    /// WaitUntil predicates. One hook can be running per unit at a time.
    /// </summary>
    private Animator _gouziAnimator;
    private SkinnedMeshRenderer _gouziMeshRenderer;
    private RoleBase _target;
    private HexCell _EndAnimationBelongTo;
    private float gouziNoramilizedTime;
    private float gouziLength;

    public void ReleaseDeadlyHook(RoleBase target, ICoord dest)
    {
        // The hook attaches to a bone path on the caster's model, found when the skill starts.
        hookParent = _roleModel.transform.Find("root/Bone002/skillpoint");
        Action<GameObject> _cb = (hook) =>
        {
            if (_roleModel == null)
            {
                Destroy(hook);
                return;
            }
            hook.transform.SetParent(hookParent, false);
            _gouziAnimator = hook.GetComponent<Animator>();
            TransfromUtils.ResetLocalTransform(hook.transform);
            TransfromUtils.SetTransforLayer(hook, "Fight");
            ModelCollect modelCollect = _gouziAnimator.GetComponent<ModelCollect>();
            AnimatorOverrideController overrideController = new AnimatorOverrideController();
            overrideController.runtimeAnimatorController = _gouziAnimator.runtimeAnimatorController; //根据animator里现有的动画作为key
            foreach (AnimationClip item in modelCollect.animationClips)
            {
                overrideController[item.name] = item;
            }
            _gouziAnimator.runtimeAnimatorController = overrideController;
            _gouziMeshRenderer = hook.transform.Find("root001/GouziSuolianMian/gouzi001").GetComponent<SkinnedMeshRenderer>();
            // The hook begins hidden and runs at 1.2× speed; StartSkill shows it once the caster's
            // windup has gone far enough.
            _gouziAnimator.gameObject.SetActive(false);
            _gouziAnimator.speed = 1.2f;
            _target = target;
            // dest is the cell the target is dragged to; it is read through the _hexMap field.
            _EndAnimationBelongTo = _hexMap.GetHexCell(dest);
            PlayAnimationByName("skill_start");
            // Runs on the APIGame object, so it is not tied to this unit's coroutine lifetime.
            APIGame.Instance().StartCoroutine(StartSkill());
        };
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject("turtulecaptain_chain", _cb);
    }

    /// <summary>
    /// Hook skill sequence: wait for the caster's skill_start to reach 81%, then show the hook
    /// aimed at the target and play its throw while the caster loops. When it touches the target,
    /// note the hook's progress and reach and freeze the hook. Play skill_end and fire
    /// attack_effect, then once skill_end is under way drag the target to the destination cell over
    /// 0.5 s. While dragging, rewind the hook to match, let it finish, hide it and report
    /// ROLE_SKILL_HOOK_END.
    /// </summary>
    IEnumerator StartSkill()
    {
        yield return new WaitUntil(IsAnimationPlay);
        // The activeSelf check just after SetActive(true) also stays false if a parent is
        // inactive, so the aim is skipped in that case.
        _gouziAnimator.gameObject.SetActive(true);
        if (_gouziAnimator.gameObject.activeSelf)
        {
            _gouziAnimator.transform.LookAt(_target.MiddleCenterPoint);
        }
        _gouziAnimator.Play("start", 0, 0);
        PlayAnimationByName("skill_loop");
        yield return new WaitUntil(IsTouchTarget);
        // Progress and reach are recorded at contact; IsAnimationEnd uses them to scale the hook's
        // retraction to the target's remaining distance.
        gouziNoramilizedTime = _gouziAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        gouziLength = Vector3.Distance(_gouziMeshRenderer.bounds.center, transform.position);
        _gouziAnimator.speed = 0;
        PlayAnimationByName("skill_end");
        attack_effect();
        yield return new WaitUntil(isRoleSkillEnd);
        List<Vector3> path = new List<Vector3>();
        path.Add(_EndAnimationBelongTo.transform.position);
        TweenManager.MoveToByPath(_target.transform, path.ToArray(), 0.5f, p =>
        {

        }, p =>
        {
            // Occupancy moves from the target's old cell to the destination, and the target is
            // parented and snapped to it.
            _roleAnimator.speed = 1;
            _target.belongHexCell.cellObj = null;
            _EndAnimationBelongTo.cellObj = _target.gameObject;
            _target.belongHexCell = _EndAnimationBelongTo;
            _target.transform.SetParent(_EndAnimationBelongTo.transform);
            _target.transform.localPosition = Vector3.zero;
        });
        // IsAnimationEnd is polled every frame while the target is dragged and replays the hook's
        // end state at a matching time on each poll.
        yield return new WaitUntil(IsAnimationEnd);
        _gouziAnimator.speed = 1;
        yield return new WaitUntil(IsHookEnd);
        _gouziAnimator.gameObject.SetActive(false);
        RoleAnimationCallBack(Constant.ROLE_SKILL_HOOK_END);
    }

    /// <summary>
    /// Counts as contact when the hook's bounds centre is within 0.5 units of the target's middle
    /// point, or when it has gone farther from the caster's middle point than the target is,
    /// meaning it passed the target.
    /// </summary>
    private bool IsTouchTarget()
    {
        Vector3 points;
        Bounds b = _gouziMeshRenderer.bounds;
        points = b.center;
        float distanceRole = Vector3.Distance(points, this.MiddleCenterPoint.position);
        float distanceTarget = Vector3.Distance(_target.MiddleCenterPoint.position, this.MiddleCenterPoint.position);
        float distance = Vector3.Distance(points, _target.MiddleCenterPoint.position);
        return distance <= 0.5f || distanceRole > distanceTarget;
    }

    /// <summary>
    /// actionName is only checked for being non-empty; the result depends on whatever state is
    /// current on layer 0 being non-looping and at or past normalizedTime. For example, a one-shot
    /// state at 0.85 passes a 0.81 threshold.
    /// </summary>
    private bool IsAnimationPlayAnimation(Animator animator, string actionName, float normalizedTime)
    {
        bool result = false;
        if (!string.IsNullOrEmpty(actionName))
        {
            AnimatorStateInfo animatorInfo = animator.GetCurrentAnimatorStateInfo(0);
            if (!animatorInfo.loop && animatorInfo.normalizedTime >= normalizedTime)
            {
                result = true;
            }
        }
        return result;
    }

    private bool IsAnimationPlay()
    {
        return IsAnimationPlayAnimation(_roleAnimator, "skill_start", 0.81f);
    }

    private bool IsAnimationEnd()
    {
        float distancetarget = Vector3.Distance(_target.transform.position, _EndAnimationBelongTo.transform.position);
        float distancepoint = Vector3.Distance(_target.transform.position, hookParent.transform.position);
        // The target's distance to the hook bone as a share of the hook's length at contact.
        // Example: contact progress 0.6 and the target halfway back gives end time 1 - 0.6 × 0.5 =
        // 0.7.
        float gouziNoramilizedTime1 = distancepoint / gouziLength;
        Log.Debug("sdfsadfasf:" + gouziNoramilizedTime1 + "      :" + gouziNoramilizedTime + "       :" + (1 - gouziNoramilizedTime * gouziNoramilizedTime1));
        // Playing "end" at that time on every poll makes the chain's visible length follow the
        // target as it is pulled in.
        _gouziAnimator.Play("end", 0, 1 - gouziNoramilizedTime * gouziNoramilizedTime1);
        _gouziAnimator.transform.LookAt(_target.MiddleCenterPoint);
        // Done when the target is within 0.1 units of the destination cell.
        return distancetarget <= 0.1f;
    }

    private bool isRoleSkillEnd()
    {
        return IsAnimationPlayAnimation(_roleAnimator, "skill_end", 0.01f);
    }

    private bool IsHookEnd()
    {
        return IsAnimationPlayAnimation(_gouziAnimator, "end", 0.9f);
    }

    //衔接动作-打击
    public void attack_hurt()
    {
        // The lowercase handlers here are called by name from model animation events through
        // ModelEventCollect and just forward the matching constant through RoleAnimationCallBack.
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_HURT);
    }

    public void attack_strike()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_STRIKE);
    }

    //衔接动作-结束特效回调
    public void attack_effect()
    {
        RoleAnimationCallBack(Constant.ROLE_ANIMATION_ATTACK_EFFECT);
    }

    /// <summary>
    /// point passes its string argument through as the event parameter; move_start passes its
    /// float.
    /// </summary>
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

    //衔接动作-结束特效回调
    public void EffectHurt(BaseProcess skillPro)
    {
        // Effect-frame callbacks come from effects carrying a skill process and go to the
        // delegate's SfxFrameCallBack rather than RoleAnimationCallBack, so isDestroy is not
        // checked.
        Log.Debug("<color=green>EffectHurt</color>", _roleData.id);
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_HURT, _roleData.id, skillPro);
    }

    //攻击动作-结束特效回调
    public void EffectStrike(BaseProcess skillPro)
    {
        Log.Debug("<color=green>EffectStrike</color>", _roleData.id);
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_STRIKE, _roleData.id, skillPro);
    }

    //攻击动作-结束特效回调
    public void EffectEnd(BaseProcess skillPro)
    {
        Log.Debug("<color=green>EffectEnd</color>", _roleData.id);
        _combatDelegate.SfxFrameCallBack(Constant.ROLE_ANIMATION_EFFECT_END, _roleData.id, skillPro);
    }

    public void WaitOrDenfenseEffectEnd()
    {
        // Goes to the CombatLogic singleton instead of the delegate.
        CombatLogic.GetInstance().WaitOrDenfenseEnd();
    }

    public void RoleSkillMoveEnd(object paramObj)
    {
        RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_END);
    }

    /// <summary>
    /// 跟随服务器数据
    /// </summary>
    /// <returns></returns>
    public RoleDirection GetRoleDirection()
    {
        // The server direction is the default facing; effects and moves change roleDirection
        // temporarily and restore it from here.
        return _roleData.direction;
    }

    /// <summary>
    /// 更新方向
    /// </summary>
    /// <param name="b"></param>
    public void UpdateRoleDirection(Vector3 b)
    {
        // Faces from the current world position toward point b, as CombatLogic decides.
        roleDirection = CombatLogic.GetInstance().GetRoleDirection(transform.position, b);
    }

    public void ResetRoleDirection()
    {
        roleDirection = GetRoleDirection();
    }


    /// <summary>
    /// 波按照路径移动
    /// </summary>
    /// <param name="beginPoint">开始位置</param>
    /// <param name="effectName">特效名称</param>
    /// <param name="path">波的路径</param>
    /// <param name="speed">运动速度</param>
    /// <param name="skillPro"></param>
    public void MoveWaveByPath(string beginPoint, string effectName, List<Vector3> path, float speed, BaseProcess skillPro)
    {
        // Wave effect: gets a skill effect container at this unit's anchor, faces the path's last
        // point, and hands the path to a MoveWave component while a tween carries it along the
        // same points.
        Action<GameObject> _cb = (arrow) =>
          {
              if (_roleModel == null)
              {
                  Destroy(arrow);
                  return;
              }
              arrow.SetActive(true);
              arrow.transform.LookAt(path[path.Count - 1]);
              MoveWave moveWave = arrow.GetComponent<MoveWave>();
              if (moveWave == null)
              {
                  moveWave = arrow.AddComponent<MoveWave>();
              }
              moveWave.StartMove(path);

              // Duration is the straight distance from first to last point over speed. A zero
              // distance is treated as 1, so a closed or single-point path still takes 1 / speed
              // seconds rather than zero.
              float distance = UnityEngine.Vector3.Distance(path[0], path[path.Count - 1]);
              if (distance == 0)
              {
                  distance = 1;
              }
              TweenManager.MoveToByPath(arrow.transform, path.ToArray(), distance / speed, p =>
               {
                   // Unlike the arrow path, p = 0 is reported too, and the raw index is sent in
                   // place of a cell coordinate.
                   if (p >= 0 && p <= path.Count)
                   {
                       _combatDelegate.ArrowCallBack(Constant.WAVE_MOVE_PATH_CHANGE, _roleData.id, skillPro, p);
                   }
               }, p =>
               {
                   Destroy(arrow);
                   _combatDelegate.ArrowCallBack(Constant.WAVE_MOVE_END, _roleData.id, skillPro, effectName);
               });
          };
        // A wave always starts from this unit with isSkill true and shape 1.
        GetArrow(effectName, this, beginPoint, true, 1, _cb);
    }


    /// <summary>
    /// 运动到指定位置
    /// </summary>
    /// <param name="path"></param>
    /// <param name="walkDuration"></param>
    /// <param name="walkLoopTime"></param>
    public void RoleMoveWithStartAndEnd(UnityEngine.Vector3[] path, float walkStartDuration, float walkEndDuration, float walkDuration, float walkLoopTime, System.Object process)
    {
        // Total tween time is start, loop and end phases together; the animation coroutine plays
        // those phases alongside the same tween.
        var duration = walkStartDuration + walkEndDuration + walkDuration;
        APIGame.Instance().StartCoroutine(RoleMoveStart(walkStartDuration, walkEndDuration, walkDuration, walkLoopTime));
        TweenManager.MoveToByPath(transform, path, duration, p =>
         {
             // Each point reached is reported a frame later through RoleMovePathChange. A point
             // off the grid makes newHexCell null and iCoord throws.
             if (p > 0 && p <= path.Length)
             {
                 var newHexCell = _hexMap.GetHexCell(path[p - 1]);
                 //改变行走坐标
                 StartCoroutine(RoleMovePathChange(newHexCell.iCoord, process));
             }


             // While points remain, the unit turns to face the next one, path[p].
             if (p < path.Length)
             {
                 roleDirection = CombatLogic.GetInstance().GetRoleDirection(transform.position, path[p]);
             }
         }, p =>
         {
             // The completion argument is the moved transform, that is, this unit; occupancy moves
             // from the old cell to the last point's cell, and the unit is reparented but not
             // snapped.
             var speedTarget = (Transform)p;
             HexCell oldCoord = belongHexCell;
             oldCoord.cellObj = null;
             HexCell newHexCell = _hexMap.GetHexCell(path[path.Length - 1]);
             RoleBase item = speedTarget.GetComponent<RoleBase>();
             newHexCell.cellObj = item.gameObject;
             belongHexCell = newHexCell;
             item.transform.SetParent(newHexCell.transform);
         });
    }

    /// <summary>
    /// Plays walk_start, then walk looped with its speed scaled so a whole number of loops fits
    /// walkDuration, then walk_end. walk_end starts at 1 minus the progress walk_start had reached,
    /// matching the two transitions.
    /// </summary>
    private System.Collections.IEnumerator RoleMoveStart(float walkStartDuration, float walkEndDuration, float walkDuration, float walkLoopTime)
    {
        PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_START);
        yield return new WaitForSeconds(walkStartDuration);
        // Read after the start phase so walk_end can start from the matching point.
        var startNormalizedTime = _roleAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
        if (walkDuration > 0)
        {
            // Whole loops nearest walkDuration / walkLoopTime, at least one. For 2.4 s with a 1 s
            // loop that is 2 loops, so the speed is 1 / (2.4 / 2) ≈ 0.83 and two loops fill 2.4 s.
            // Mathf.Round sends .5 to the even number, so 2.5 also gives 2.
            var loopStage = Mathf.Round(walkDuration / walkLoopTime);
            if (loopStage < 1)
            {
                loopStage = 1f;
            }
            var aniSpeed = walkLoopTime / (walkDuration / loopStage);
            Log.Debug("flyflyflyflyflyflyflyflyflyflyflyflyfly: " + walkDuration + "   ," + aniSpeed + "   ," + loopStage);
            _roleAnimator.speed = aniSpeed;
        }
        yield return new WaitForSeconds(walkDuration);
        _roleAnimator.speed = 1;
        // Speed goes back to 1 before walk_end so the end clip plays at normal rate.
        PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_END, 1 - startNormalizedTime);
    }

    /// <summary>
    /// 运动到指定位置
    /// </summary>
    /// <param name="path"></param>
    /// <param name="speed"></param>
    /// <param name="process"></param>
    public void RoleMove(UnityEngine.Vector3[] path, float speed, System.Object process)
    {
        // Marks the walk as running so EventDispatch can still send ROLE_MOVE_WALK_END if the unit
        // is destroyed mid-walk.
        _roleMoveing = true;
        var hex = _hexMap.GetHexCell(path[path.Length - 1]);
        // Duration is hex distance from the current cell to the final cell over speed: 3 cells at
        // 1.5 takes 2 s however long the drawn path is.
        float distance = ICoord.Distance(belongHexCell.iCoord, hex.iCoord);
        TweenManager.MoveToByPath(transform, path, distance / speed, p =>
        {
            // Same per-point cell report and facing update as RoleMoveWithStartAndEnd.
            if (p > 0 && p <= path.Length)
            {
                var newHexCell = _hexMap.GetHexCell(path[p - 1]);
                //改变行走坐标
                StartCoroutine(RoleMovePathChange(newHexCell.iCoord, process));
            }


            if (p < path.Length)
            {
                roleDirection = CombatLogic.GetInstance().GetRoleDirection(transform.position, path[p]);
            }
        }, p =>
        {
            var speedTarget = (Transform)p;
            HexCell oldCoord = belongHexCell;
            oldCoord.cellObj = null;
            HexCell newHexCell = _hexMap.GetHexCell(path[path.Length - 1]);
            RoleBase item = speedTarget.GetComponent<RoleBase>();
            newHexCell.cellObj = item.gameObject;
            belongHexCell = newHexCell;
            item.transform.SetParent(newHexCell.transform);
            // The flag is cleared before the end event so EventDispatch cannot send it a second
            // time.
            _roleMoveing = false;
            item.RoleAnimationCallBack(Constant.ROLE_MOVE_WALK_END);
        });
    }

    /// <summary>
    /// 运动到指定位置  技能的方式进行移动
    /// </summary>
    /// <param name="path"></param>
    /// <param name="speed"></param>
    /// <param name="process"></param>
    public void RoleMoveBySkillEffectPath(UnityEngine.Vector3[] path, float speed, System.Object process)
    {
        // Skill-driven move: the HUD is hidden, the start cell comes from the current world
        // position rather than belongHexCell, and MoveToBySkillPath is used. There is no facing
        // update on the way.
        _roleMovingBySkillEffectPath = true;
        SetHpApProgressVisible(HpApProgressState.INVISIBLE);
        HexCell hex1 = _hexMap.GetHexCell(transform.position);
        var hex = _hexMap.GetHexCell(path[path.Length - 1]);
        float distance = ICoord.Distance(hex1.iCoord, hex.iCoord);
        TweenManager.MoveToBySkillPath(transform, path, distance / speed, p =>
         {
             if (p > 0 && p <= path.Length)
             {
                 HexCell newHexCell = _hexMap.GetHexCell(path[p - 1]);
                 //改变行走坐标
                 StartCoroutine(RoleMovePathChange(newHexCell.iCoord, process));
             }
         }, p =>
         {
             var speedTarget = (Transform)p;
             HexCell oldCoord = belongHexCell;
             oldCoord.cellObj = null;
             HexCell newHexCell = _hexMap.GetHexCell(path[path.Length - 1]);
             RoleBase item = speedTarget.GetComponent<RoleBase>();
             newHexCell.cellObj = item.gameObject;
             belongHexCell = newHexCell;
             item.transform.SetParent(newHexCell.transform);
             // The HUD comes back as plain VISIBLE rather than follow mode, unless FORCE_INVISIBLE
             // holds.
             SetHpApProgressVisible(HpApProgressState.VISIBLE);

             _roleMovingBySkillEffectPath = false;

             item.RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_END);
         });
    }
    /// <summary>
    /// 运动到指定
    /// </summary>
    /// <param name="target"></param>
    /// <param name="point"></param>
    /// <param name="speed"></param>
    public void RoleMoveToPoint(RoleBase target, String point, float speed)
    {
        // Moves to another unit's named anchor in one segment. If that anchor lies off the grid,
        // the target's bottom_center_point is used instead. Duration is hex distance over speed.
        _roleMovingToPoint = true;
        SetHpApProgressVisible(HpApProgressState.INVISIBLE);
        Transform t = target.GetPoint(point);
        HexCell hex1 = _hexMap.GetHexCell(transform.position);
        HexCell hex = _hexMap.GetHexCell(t.position);
        if (hex == null)
        {
            t = target.GetPoint("bottom_center_point");
            hex = _hexMap.GetHexCell(t.position);
        }
        float distance = ICoord.Distance(hex1.iCoord, hex.iCoord);
        // The path has a single point, so the final cell is the one under that anchor.
        var path = new Vector3[] { t.position };
        TweenManager.MoveToBySkillPath(transform, path, distance / speed, p =>
         {
         }, p =>
         {
             var speedTarget = (Transform)p;
             HexCell oldCoord = belongHexCell;
             oldCoord.cellObj = null;
             HexCell newHexCell = _hexMap.GetHexCell(path[path.Length - 1]);
             RoleBase item = speedTarget.GetComponent<RoleBase>();
             newHexCell.cellObj = item.gameObject;
             belongHexCell = newHexCell;
             item.transform.SetParent(newHexCell.transform);
             SetHpApProgressVisible(HpApProgressState.VISIBLE);

             _roleMovingToPoint = false;

             item.RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_TOPOINT_END);
         });
    }

    /// <summary>
    /// 击退
    /// </summary>
    public void SkillHitBack(UnityEngine.Vector3[] path, float duration, BaseProcess skillPro)
    {
        // Knockback along a fixed-duration path with the HUD hidden. The process is kept so
        // EventDispatch can send ROLE_HIT_BACK with it if the unit is destroyed mid-move.
        _roleMovingHitBack = true;
        _roleMovingHitBaseProcess = skillPro;
        SetHpApProgressVisible(HpApProgressState.INVISIBLE);
        TweenManager.MoveToBySkillPath(transform, path, duration, p =>
         {
             if (p > 0 && p <= path.Length)
             {
                 HexCell newHexCell = _hexMap.GetHexCell(path[p - 1]);
             }
         }, p =>
         {
             var speedTarget = (Transform)p;
             HexCell oldCoord = belongHexCell;
             oldCoord.cellObj = null;
             HexCell newHexCell = _hexMap.GetHexCell(path[path.Length - 1]);
             RoleBase item = speedTarget.GetComponent<RoleBase>();
             newHexCell.cellObj = item.gameObject;
             belongHexCell = newHexCell;
             item.transform.SetParent(newHexCell.transform);
             _roleMovingHitBack = false;
             _roleMovingHitBaseProcess = null;
             // The process is sent with the end event so the listener can match it to its skill
             // step.
             item.RoleAnimationCallBack(Constant.ROLE_HIT_BACK, skillPro);
         });
    }

    /// <summary>
    /// Delays the cell-change report by one frame after the tween step.
    /// </summary>
    IEnumerator RoleMovePathChange(ICoord icoord, System.Object process)
    {
        yield return 0;
        RoleMovePathChangeCallBack(icoord, process);
    }

    /// <summary>
    /// Dropped after destruction; without a delegate (level-scene units) nothing is sent.
    /// </summary>
    private void RoleMovePathChangeCallBack(ICoord icoord, System.Object process)
    {
        if (isDestroy)
        {
            return;
        }
        if (_combatDelegate != null)
        {
            _combatDelegate.RoleMovePathChangeCallBack(Constant.ROLE_MOVE_PATH_CHANGE, _roleData.id, icoord, process);
        }
    }
    /// <summary>
    /// Throws the unit itself rather than a projectile: a MoveObject on the unit's own object flies
    /// it toward target with shape 2, and RoleThrowCallback handles landing.
    /// </summary>
    public void RoleThrowOut(BaseProcess skillPro, GameObject target, float speed, float arrowAngle)
    {
        MoveObject moveObject = base.gameObject.GetComponent<MoveObject>();
        if (moveObject == null)
        {
            moveObject = base.gameObject.AddComponent<MoveObject>();
        }
        moveObject.skillPro = skillPro;
        moveObject.arrowShape = 2;
        moveObject.StartMove(target, speed, arrowAngle);
        moveObject.action = RoleThrowCallback;
    }

    private void RoleThrowCallback(BaseProcess skillPro, GameObject target, string arrowName)
    {
        HexCell newHexCell = target.GetComponent<HexCell>();
        // Occupancy moves and the unit snaps to the cell only when the landing target is a hex
        // cell; THROW_OUT_END is sent either way.
        if (newHexCell != null)
        {
            HexCell oldCoord = belongHexCell;
            oldCoord.cellObj = null;
            newHexCell.cellObj = this.gameObject;
            belongHexCell = newHexCell;
            this.transform.SetParent(newHexCell.transform);
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
        }

        _combatDelegate.RoleThrowCallback(Constant.ROLE_THROW_OUT_END, _roleData.id, skillPro, null);
    }

    /// <summary>
    /// Runs each physics step: advances the animation controller so its state callbacks fire, then
    /// releases floating texts at most one per _bloodInterval.
    /// </summary>
    private void FixedUpdate()
    {
        //动画状态控制
        if (_animationController != null)
        {
            _animationController.Update();
        }
        //冒血队列管理
        if (_bloodQueue != null && _bloodQueue.Count > 0)
        {
            // A text is released only when the timer reads zero. Time then builds up until it
            // reaches 0.5 and resets, and the next step releases again. With a 0.02 s step that is
            // one text every 26 steps, about 0.52 s. Inside FixedUpdate, Time.deltaTime gives the
            // fixed step.
            if (Mathf.Approximately(0, _bloodTime))
            {
                _bloodTime += Time.deltaTime;
                MakeBloodText(_bloodQueue.Dequeue());
            }
            else
            {
                _bloodTime += Time.deltaTime;
            }
            if (_bloodTime >= _bloodInterval)
            {
                _bloodTime = 0;
            }
        }
        else
        {
            // After the queue empties the timer keeps running until it resets, so a text queued
            // just after the last one still waits out the interval.
            if (!Mathf.Approximately(0, _bloodTime))
            {
                _bloodTime += Time.deltaTime;

                if (_bloodTime >= _bloodInterval)
                {
                    _bloodTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Audio reacts before effects to each animator state event; either may not exist yet and is
    /// then skipped.
    /// </summary>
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

    }

    /// <summary>
    /// Exit events only count for states GetAnimStringBy recognises, and need a non-empty name from
    /// the controller. The callback sends animationName, not the recognised name, and runs before
    /// audio and effects react.
    /// </summary>
    public void OnRoleStateExit(Animator animator, AnimatorStateInfo info, string animationName)
    {
        string baseAnimatorInfoString = GetAnimStringBy(info);
        if (string.IsNullOrEmpty(baseAnimatorInfoString)
            || string.IsNullOrEmpty(animationName))
        {
            return;
        }

        RoleAnimationCallBack(animationName);
        if (_audioController != null)
        {
            _audioController.OnStateExit(animator, info);
        }
        if (_effectController != null)
        {
            _effectController.OnStateExit(animator, info);
        }
    }

    /// <summary>
    /// The animation controller's record of the current animation; this needs the controller, so it
    /// fails before CreateOver or after OnDestroy.
    /// </summary>
    public string GetAnimationName()
    {
        return _animationController.currentAnimation;
    }

    /// <summary>
    /// Checks the state against each known animation constant in order and returns the first match,
    /// or null when none matches. That null makes OnRoleStateExit ignore the state, so any new
    /// state that should send an exit callback needs a branch here.
    /// </summary>
    public static string GetAnimStringBy(AnimatorStateInfo animatorInfo)
    {
        string result = null;

        if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK))
        {
            result = Constant.ROLE_ANIMATION_ATTACK;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK_1))
        {
            result = Constant.ROLE_ANIMATION_ATTACK_1;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_CHEER))
        {
            result = Constant.ROLE_ANIMATION_CHEER;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_DIE))
        {
            result = Constant.ROLE_ANIMATION_DIE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_HURT))
        {
            result = Constant.ROLE_ANIMATION_HURT;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_IDLE_1))
        {
            result = Constant.ROLE_ANIMATION_IDLE_1;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL))
        {
            result = Constant.ROLE_ANIMATION_SKILL;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_1))
        {
            result = Constant.ROLE_ANIMATION_SKILL_1;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_2))
        {
            result = Constant.ROLE_ANIMATION_SKILL_2;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_3))
        {
            result = Constant.ROLE_ANIMATION_SKILL_3;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_4))
        {
            result = Constant.ROLE_ANIMATION_SKILL_4;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK))
        {
            result = Constant.ROLE_ANIMATION_WALK;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_STAND))
        {
            result = Constant.ROLE_ANIMATION_STAND;
        }

        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SUMMON))
        {
            result = Constant.ROLE_ANIMATION_SUMMON;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_1_START))
        {
            result = Constant.ROLE_ANIMATION_SKILL_1_START;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_1_END))
        {
            result = Constant.ROLE_ANIMATION_SKILL_1_END;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_1_LOOP))
        {
            result = Constant.ROLE_ANIMATION_SKILL_1_LOOP;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_LOOP))
        {
            result = Constant.ROLE_ANIMATION_SKILL_LOOP;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_START))
        {
            result = Constant.ROLE_ANIMATION_SKILL_START;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_END))
        {
            result = Constant.ROLE_ANIMATION_SKILL_END;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK_PREPARE))
        {
            result = Constant.ROLE_ANIMATION_WALK_PREPARE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK_START))
        {
            result = Constant.ROLE_ANIMATION_WALK_START;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK_LOOP))
        {
            result = Constant.ROLE_ANIMATION_WALK_LOOP;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK_END))
        {
            result = Constant.ROLE_ANIMATION_WALK_END;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_WALK_OVER))
        {
            result = Constant.ROLE_ANIMATION_WALK_OVER;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_APPEAR))
        {
            result = Constant.ROLE_ANIMATION_APPEAR;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PREPARE))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PREPARE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_OVER))
        {
            result = Constant.ROLE_ANIMATION_SKILL_OVER;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK_PREPARE))
        {
            result = Constant.ROLE_ANIMATION_ATTACK_PREPARE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK_START))
        {
            result = Constant.ROLE_ANIMATION_ATTACK_START;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK_END))
        {
            result = Constant.ROLE_ANIMATION_ATTACK_END;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_ATTACK_OVER))
        {
            result = Constant.ROLE_ANIMATION_ATTACK_OVER;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PROC))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PROC;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PROC_PREPARE))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PROC_PREPARE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PROC_START))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PROC_START;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PROC_END))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PROC_END;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_PROC_OVER))
        {
            result = Constant.ROLE_ANIMATION_SKILL_PROC_OVER;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_FORM_CHANGE))
        {
            result = Constant.ROLE_ANIMATION_FORM_CHANGE;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_SUMMON))
        {
            result = Constant.ROLE_ANIMATION_SKILL_SUMMON;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SKILL_SUMMON_1))
        {
            result = Constant.ROLE_ANIMATION_SKILL_SUMMON_1;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_SUMMON_1))
        {
            result = Constant.ROLE_ANIMATION_SUMMON_1;
        }
        else if (animatorInfo.IsName(Constant.ROLE_ANIMATION_BOSS))
        {
            result = Constant.ROLE_ANIMATION_BOSS;
        }
        return result;
    }

    /// <summary>
    /// 停止所有角色音效
    /// </summary>
    public void StopAllRoleAudio()
    {
        // Audio is stopped before a form swap and on destruction; it does nothing before the
        // controller exists.
        if (_audioController != null)
        {
            _audioController.OnStopAllAudio();
        }
    }

    #region 角色身边特效控制
    /// <summary>
    /// Needs the effect controller; calling this before CreateOver, or die via PlayAnimationByName
    /// on a unit without one, throws.
    /// </summary>
    public void SetCommonEffectVisible(bool visible)
    {
        _effectController.CommonEffectVisible(visible);
    }

    #endregion

    #region 离开场景消除事件

    /// <summary>
    /// Teardown order matters. Pending move end events go out first, while isDestroy is still
    /// false, so RoleAnimationCallBack still passes them on. Then audio stops, tweens on the unit's
    /// transform are killed, and the controllers' callbacks are removed.
    /// </summary>
    void OnDestroy()
    {
        Log.Debug("OnDestroy RoleBase");
        // Must come before isDestroy is set, or these end events would be dropped.
        EventDispatch();
        StopAllRoleAudio();
        // false kills the tweens without running their completions, so the move completions do not
        // move occupancy or send a second end event.
        transform.DOKill(false);
        if (_emissionBase != null)
        {
            GameObject.Destroy(_emissionBase);
        }
        if (_lineBase != null)
        {
            GameObject.Destroy(_lineBase);
        }

        if (_animationController != null)
        {
            _animationController.onStateEnter = null;
            _animationController.onStateExit = null;
            _animationController.onStateUpdate = null;
            _animationController.onRoleStateExit = null;
        }
        _animationController = null;
        _effectController = null;
        if (_roleAnimator != null)
        {
            // The animator is switched back on in case it was paused.
            _roleAnimator.enabled = true;
        }
        // The HUD was moved under the combat UI, so it is not destroyed with this object and has
        // to be destroyed here.
        if (_canvas != null)
        {
            GameObject.Destroy(_canvas.gameObject);
        }
        // From now on callbacks are ignored and late model loads are destroyed in GetModel.
        isDestroy = true;

    }
    /// <summary>
    /// Sends the end event for each kind of move still flagged as running, the same events the move
    /// tweens would have sent on completion.
    /// </summary>
    void EventDispatch()
    {
        if (_roleMoveing)
        {
            RoleAnimationCallBack(Constant.ROLE_MOVE_WALK_END);
        }
        if (_roleMovingHitBack)
        {
            RoleAnimationCallBack(Constant.ROLE_HIT_BACK, _roleMovingHitBaseProcess);
        }
        if (_roleMovingToPoint)
        {
            RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_TOPOINT_END);
        }
        if (_roleMovingBySkillEffectPath)
        {
            RoleAnimationCallBack(Constant.ROLE_SKILL_MOVE_END);
        }
    }

    #endregion


}
