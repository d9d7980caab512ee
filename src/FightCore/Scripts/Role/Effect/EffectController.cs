/*
 * Loads the effect assets listed on the owner's ModelCollect and plays them in time with the
 * owner's animation. Init keeps three effect types and splits them into always-on effects, which
 * are created at once, and effects keyed by animation name. While an animator state runs,
 * OnStateUpdate creates each keyed effect once normalized time reaches its FramePlayTime, and
 * OnStateEnter hides the ones shown during the previous state. Instances built by CreateEffect are
 * cached by asset name and reused. Skill effects requested by asset name go through GetObject
 * instead: each is a fresh instance that is timed from its particle and clip lengths, drives the
 * role's hurt, strike and end callbacks, and is then destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectController : IStateMachineBehaviour
{
    public static List<EffectScriptableObject> commonEffect = new List<EffectScriptableObject>();

    private RoleDirection _roleDirection;//人物方向
    /// <summary>
    /// Keys are the names returned by GetAnimationNameByBindAnimation; an effect whose binding maps
    /// to an empty name never enters this dictionary and is never played.
    /// </summary>
    private Dictionary<string, List<EffectScriptableObject>> _dictionary;//加载动作对应的特效容器
    private List<EffectScriptableObject> _commonList;//普通特效容器 与动作无关的特效
    /// <summary>
    /// Holds the non-common effects created during the current animator state; OnStateUpdate checks
    /// it to avoid creating an effect twice, and OnStateEnter hides and clears it.
    /// </summary>
    private List<EffectScriptableObject> _playedEffect;//已经播放的控制隐藏播放范围内的特效
    /// <summary>
    /// Keyed by asset name, so two assets with the same name share one instance; only CreateEffect
    /// fills it, and GetObject instances are never stored here.
    /// </summary>
    private Dictionary<string, GameObject> _effectCache;//特效缓存
    /// <summary>
    /// Always added together with _effectCache, so a cache hit can look up the stored NeedDirection
    /// flag without checking.
    /// </summary>
    private Dictionary<string, bool> _effectCacheNeedDirection;//特效缓存是否需要方向
    /// <summary>
    /// Each public constructor sets exactly one of these four owners and leaves the rest null;
    /// later methods test them in a fixed order to pick a parent or a coroutine host.
    /// </summary>
    private RoleBase _roleBase;
    private TrapBase _trapBase;
    private BlockBase _blockBase;
    private MoveObject _moveObject;
    private ModelCollect _modelCollect;
    /// <summary>
    /// Caches container transforms by container name, including null when the Find fails, so a
    /// missing container is looked up only once.
    /// </summary>
    private Dictionary<string, Transform> _effectRoleContainerDic;
    /// <summary>
    /// Defaults to 1; the RoleBase constructor replaces it with the local y of TopCenterPoint when
    /// that point exists.
    /// </summary>
    private float radioY = 1;
    private string _currentAnimation = string.Empty;
    private bool _isOldAnimationLoop = false;//是否是老动作循环
    /// <summary>
    /// Set by OnStateUpdate once every keyed effect of the current state has been created, so later
    /// updates skip the scan until OnStateEnter clears it.
    /// </summary>
    private bool isPlayEffect = false;

    /// <summary>
    /// Hidden so that every controller is built with an owner and goes through Init.
    /// </summary>
    private EffectController()
    {

    }
    public EffectController(RoleBase roleBase)
    {
        _roleBase = roleBase;
        // Init already creates the common effects, before roleDirection is assigned, so their
        // first flip uses the field's default value.
        Init(_roleBase.gameObject);
        if (_roleBase.TopCenterPoint != null)
        {
            radioY = _roleBase.TopCenterPoint.localPosition.y;
        }
    }
    public EffectController(TrapBase trapBase)
    {
        _trapBase = trapBase;
        Init(_trapBase.gameObject);
    }
    public EffectController(BlockBase blockBase)
    {
        _blockBase = blockBase;
        Init(_blockBase.gameObject);
    }
    /// <summary>
    /// For a MoveObject owner, CreateEffect finds a parent only for ERROLECONLY effects;
    /// container-bound effects resolve to null and are skipped.
    /// </summary>
    public EffectController(MoveObject moveObject)
    {
        _moveObject = moveObject;
        Init(_moveObject.gameObject);
    }
    //拿到当前roleBase的方向属性
    public RoleDirection roleDirection
    {
        // Assigning a direction only toggles which common effects are active; it does not rescale
        // instances that were already created.
        set
        {
            _roleDirection = value;

            //监听方向改变 通知特效改变方向
            OnDirectionChange(_roleDirection);
        }
        get
        {
            return _roleDirection;
        }
    }

    private void Init(GameObject parent)
    {
        _modelCollect = parent.GetComponentInChildren<ModelCollect>();
        _dictionary = new Dictionary<string, List<EffectScriptableObject>>();
        _commonList = new List<EffectScriptableObject>();
        _effectRoleContainerDic = new Dictionary<string, Transform>();
        _playedEffect = new List<EffectScriptableObject>();

        _effectCache = new Dictionary<string, GameObject>();
        _effectCacheNeedDirection = new Dictionary<string, bool>();

        if (_modelCollect != null)
        {
            foreach (var effect in _modelCollect.effectScriptableObjects)
            {
                if (effect == null)
                {
                    continue;
                }


                // Only these three types are kept; any other EffectType on the model is ignored
                // here.
                if ((effect.EffectType == EffectType.EffectTypeCommonPkSkill)
                    || (effect.EffectType == EffectType.EffectTypeCommonPveSkill)
                    || (effect.EffectType == EffectType.EffectTypeCommonUI))
                {
                    if (effect.CommonEffect)
                    {
                        _commonList.Add(effect);
                    }
                    else
                    {
                        // Non-common effects are grouped by animation name so that OnStateUpdate
                        // can fetch the list for the running state in one lookup.
                        var key = GetAnimationNameByBindAnimation(effect.BindingAnimation);
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (!_dictionary.ContainsKey(key))
                            {
                                _dictionary.Add(key, new List<EffectScriptableObject>());
                            }
                            _dictionary[key].Add(effect);
                        }
                    }
                }
            }
        }

        // Runs after the lists are filled, so every common effect is instantiated as soon as the
        // controller exists.
        CommonAnimation();
    }


    /// <summary>
    /// 角色说话
    /// </summary>
    public void StartEffect()
    {
        // Uses Unity's implicit bool on the MoveObject, so a destroyed object also counts as
        // absent; only effects bound to "hand_self" are created.
        if (_moveObject && _dictionary.ContainsKey("hand_self"))
        {
            foreach (var effectScriptableObject in _dictionary["hand_self"])
            {
                CreateEffect(effectScriptableObject);
            }
        }
    }

    /// <summary>
    /// 初始化加载 当前角色的常驻stand特效
    /// </summary>
    private void CommonAnimation()
    {
        // CreateEffect reuses cached instances, so calling this again only re-activates existing
        // effects.
        foreach (var effectScriptableObject in _commonList)
        {
            CreateEffect(effectScriptableObject);
        }
    }

    /// <summary>
    /// 方向转换
    /// </summary>
    /// <param name="roleDirection"></param>
    public void OnDirectionChange(RoleDirection roleDirection)
    {
        // With no common effects or no cache there is nothing to show or hide.
        if (_commonList == null || _commonList.Count == 0)
        {
            return;
        }
        if (_effectCache == null)
        {
            return;
        }

        foreach (var effect in _commonList)
        {
            // Effects whose parent was not found were never cached and are skipped.
            if (_effectCache.ContainsKey(effect.name))
            {
                GameObject _go = _effectCache[effect.name];

                //道友转身
                if (GameConfig.Channel.isBraleza)
                {
                    // In this channel only the two named effects react to facing: the left one
                    // shows when facing left and the right one when facing right, and every other
                    // common effect is hidden.
                    bool isLeftEffect = effect.name == "bajie_static_hai_left" && roleDirection == RoleDirection.ROLE_DIRECTION_LEFT;
                    bool isRightEffect = effect.name == "bajie_static_hai_right" && roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT;

                    _go.SetActive((isLeftEffect) || (isRightEffect));
                    continue;
                }

                // An EffectDirectionAll effect stays visible whatever the facing.
                if (effect.effectDirection == EffectDirection.EffectDirectionAll)
                {
                    _go.SetActive(true);
                }
                else
                {
                    // Compares the byte values of two different enums, so this depends on
                    // EffectDirection and RoleDirection giving each facing the same number.
                    if ((byte)effect.effectDirection != (byte)roleDirection)
                    {
                        _go.SetActive(false);
                    }
                    else
                    {
                        _go.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 普通特效可见性
    /// </summary>
    /// <param name="visible"></param>
    public void CommonEffectVisible(bool visible)
    {
        if (_commonList == null || _commonList.Count == 0)
        {
            return;
        }
        if (_effectCache == null)
        {
            return;
        }

        // Overrides the facing rules for cached common effects; the next OnDirectionChange applies
        // those rules again.
        foreach (var effect in _commonList)
        {
            if (_effectCache.ContainsKey(effect.name))
            {
                GameObject _go = _effectCache[effect.name];
                _go.SetActive(visible);
            }
        }
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="effectScriptableObject"></param>
    private void CreateEffect(EffectScriptableObject effectScriptableObject)
    {
        GameObject effectObject = null;

        if (effectScriptableObject.name == "trapturkey_summon")
        {
            Log.Debug("sadfasd");
        }

        // Cache hit: the existing instance is re-flipped with its stored flag and re-activated
        // instead of being instantiated again.
        if (_effectCache.ContainsKey(effectScriptableObject.name))
        {
            effectObject = _effectCache[effectScriptableObject.name];

            bool needDirection = _effectCacheNeedDirection[effectScriptableObject.name];
            SetEffectDirection(effectObject, needDirection);
            effectObject.SetActive(true);
        }

        else
        {
            Transform parent = null;
            // ERROLECONLY treats BoneRoot as a child name and searches the owner's hierarchy,
            // trying MoveObject, then RoleBase, then TrapBase; a BlockBase owner gets no parent
            // here.
            if (effectScriptableObject.BindingRoot == EffectBindingRoot.ERROLECONLY)
            {
                string boneRoot = effectScriptableObject.BoneRoot;
                if (_moveObject != null)
                {
                    parent = TransfromUtils.FindChild(_moveObject.transform, boneRoot);
                }
                else if (_roleBase != null)
                {

                    parent = TransfromUtils.FindChild(_roleBase.transform, boneRoot);
                }
                else if (_trapBase != null)
                {
                    parent = TransfromUtils.FindChild(_trapBase.transform, boneRoot);
                }

            }
            else
            {
                // Other binding roots use the enum's int value as an index into
                // EffectRoleContainersName, and the container is found directly under the owner's
                // Model.
                if (!_effectRoleContainerDic.ContainsKey(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]))
                {
                    Transform tf;
                    if (_roleBase != null)
                    {
                        tf = _roleBase.Model.transform.Find(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]);
                    }
                    else if (_trapBase != null)
                    {
                        tf = _trapBase.Model.transform.Find(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]);
                    }
                    else if (_blockBase != null)
                    {
                        tf = _blockBase.Model.transform.Find(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]);
                    }
                    else
                    {
                        tf = null;
                    }
                    // Null is stored too, so an owner without this container is not searched
                    // again.
                    _effectRoleContainerDic.Add(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot], tf);
                }
                parent = _effectRoleContainerDic[GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]];
            }

            // Without a parent nothing is cached, marked as played or given sound, so each later
            // call runs the lookup again and returns here.
            if (parent == null)
            {
                return;
            }
            // With worldPositionStays false the prefab keeps its local values under the parent;
            // SettingEffectByEffectType then resets them.
            effectObject = GameObject.Instantiate(effectScriptableObject.EffectPrefab, parent.transform, false);

            SetEffectDirection(effectObject, effectScriptableObject.NeedDirection);
            SettingEffectByEffectType(effectObject.transform, effectScriptableObject.EffectType);
            SetEffectLocalize(effectScriptableObject, effectObject);
            _effectCache.Add(effectScriptableObject.name, effectObject);
            _effectCacheNeedDirection.Add(effectScriptableObject.name, effectScriptableObject.NeedDirection);
        }

        // Common effects are never recorded as played, so OnStateEnter never hides them.
        if (!effectScriptableObject.CommonEffect)
        {
            _playedEffect.Add(effectScriptableObject);
        }
        // A coroutine needs an active and enabled MonoBehaviour host, so an inactive owner plays
        // no sound for this effect.
        if (_roleBase != null && _roleBase.isActiveAndEnabled)
        {
            _roleBase.StartCoroutine(OnPlaySound(effectScriptableObject.name));
        }
        else if (_trapBase != null && _trapBase.isActiveAndEnabled)
        {
            _trapBase.StartCoroutine(OnPlaySound(effectScriptableObject.name));
        }
    }

    /// <summary>
    /// Changes only the sign of x scale and keeps its size: an x of 2 becomes -2 when facing left
    /// and 2 when facing right, and any other facing leaves it as it is.
    /// </summary>
    private void SetEffectDirection(GameObject obj, bool needDirection)
    {
        if (!needDirection)
        {
            return;
        }
        Vector3 scale = obj.transform.localScale;
        if (roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
        {
            scale.x = -Mathf.Abs(scale.x);
        }
        else if (roleDirection == RoleDirection.ROLE_DIRECTION_RIGHT)
        {
            scale.x = Mathf.Abs(scale.x);
        }
        obj.transform.localScale = scale;
    }

    /// <summary>
    /// Reads BoneRoot as entries split by '|', each "childName;locKey"; for example
    /// "title;k1|sub;k2" sets the Text on child "title" from key k1 and on "sub" from k2.
    /// </summary>
    private void SetEffectLocalize(EffectScriptableObject effectScriptableObject, GameObject obj)
    {
        if (string.IsNullOrEmpty(effectScriptableObject.BoneRoot))
        {
            return;
        }

        string[] array = effectScriptableObject.BoneRoot.Split('|');

        for (var i = 0; i < array.Length; i++)
        {
            var keys = array[i].Split(';');
            // The first entry that does not have exactly two parts ends the whole loop; entries
            // before it have already been applied.
            if (keys.Length != 2)
            {
                return;
            }

            var child = TransfromUtils.FindChild(obj.transform, keys[0]);
            if (child != null)
            {
                var text = child.gameObject.GetComponent<Text>();
                if (text != null)
                {
                    text.text = APIGame.LOC_TEXT(keys[1]);
                    if (_roleBase != null)
                    {
                        // For a role owner, the text anchors toward the facing side and its x
                        // scale is forced to a size of 3, negative when facing left, whatever the
                        // prefab had.
                        if (_roleBase.roleDirection == RoleDirection.ROLE_DIRECTION_LEFT)
                        {
                            text.alignment = TextAnchor.MiddleRight;
                        }
                        else
                        {
                            text.alignment = TextAnchor.MiddleLeft;
                        }
                        Vector3 scale = text.transform.localScale;
                        scale.x = _roleBase.roleDirection != RoleDirection.ROLE_DIRECTION_LEFT ? 3 : -3;
                        text.transform.localScale = scale;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lowers the constant start delay of each particle system that has a positive delay by
    /// subDelay; systems with no delay are left as they are.
    /// </summary>
    private void ChangePsStartDelay(GameObject obj, float subDelay)
    {
        //改变延迟
        var psList = obj.GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in psList)
        {
            if (ps.main.startDelay.constant > 0)
            {
                var main = ps.main;
                main.startDelay = ps.main.startDelay.constant - subDelay;
            }
        }
    }

    //改变特效scale，解决碰撞盒与特效中心点的y轴的偏移
    private void ChangeEffectScale(Transform parent)
    {
        // Only a RoleBase supplies a facing; other owners leave the scale untouched.
        if (_roleBase == null)
        {
            return;
        }
        var value = _roleBase.roleDirection == RoleDirection.ROLE_DIRECTION_LEFT ? -1 : 1;
        var childeren = parent.GetComponentsInChildren<Transform>();
        for (var i = 0; i < childeren.Length; i++)
        {
            // GetComponentsInChildren<Transform> includes the parent's own Transform first, so
            // index 0 is skipped and only descendants are flipped.
            if (i == 0)
            {
                continue;
            }
            // Keeps each size and sets the sign from facing, for example a child x of 0.5 becomes
            // -0.5 when the role faces left.
            childeren[i].transform.localScale = new Vector3(value * Mathf.Abs(childeren[i].localScale.x), childeren[i].localScale.y, childeren[i].localScale.z);
        }
    }

    /// <summary>
    /// Values without a case return string.Empty, which Init reads as "no binding"; EBAHANDSELF
    /// maps to the literal "hand_self" that StartEffect looks for.
    /// </summary>
    private string GetAnimationNameByBindAnimation(EffectBindingAnimation effectBindingAnimation)
    {
        string animationName = string.Empty;
        switch (effectBindingAnimation)
        {
            case EffectBindingAnimation.EBAATTACK:
                animationName = Constant.ROLE_ANIMATION_ATTACK;
                break;
            case EffectBindingAnimation.EBAATTACK1:
                animationName = Constant.ROLE_ANIMATION_ATTACK_1;
                break;
            case EffectBindingAnimation.EBACHEER:
                animationName = Constant.ROLE_ANIMATION_CHEER;
                break;
            case EffectBindingAnimation.EBADIE:
                animationName = Constant.ROLE_ANIMATION_DIE;
                break;
            case EffectBindingAnimation.EBAHANDSELF:
                animationName = "hand_self";
                break;
            case EffectBindingAnimation.EBAHURT:
                animationName = Constant.ROLE_ANIMATION_HURT;
                break;
            case EffectBindingAnimation.EBAIDLE1:
                animationName = Constant.ROLE_ANIMATION_IDLE_1;
                break;
            case EffectBindingAnimation.EBASKILL:
                animationName = Constant.ROLE_ANIMATION_SKILL;
                break;
            case EffectBindingAnimation.EBASKILL1:
                animationName = Constant.ROLE_ANIMATION_SKILL_1;
                break;
            case EffectBindingAnimation.EBASKILL2:
                animationName = Constant.ROLE_ANIMATION_SKILL_2;
                break;
            case EffectBindingAnimation.EBASKILL3:
                animationName = Constant.ROLE_ANIMATION_SKILL_3;
                break;
            case EffectBindingAnimation.EBASKILL4:
                animationName = Constant.ROLE_ANIMATION_SKILL_4;
                break;
            case EffectBindingAnimation.EBASTAND:
                animationName = Constant.ROLE_ANIMATION_STAND;
                break;
            case EffectBindingAnimation.EBAWALK:
                animationName = Constant.ROLE_ANIMATION_WALK;
                break;
            case EffectBindingAnimation.EBASUMMON:
                animationName = Constant.ROLE_ANIMATION_SUMMON;
                break;
            case EffectBindingAnimation.EBASKILLLOOP:
                animationName = Constant.ROLE_ANIMATION_SKILL_LOOP;
                break;
            case EffectBindingAnimation.EBASKILL1START:
                animationName = Constant.ROLE_ANIMATION_SKILL_1_START;
                break;
            case EffectBindingAnimation.EBASKILL1END:
                animationName = Constant.ROLE_ANIMATION_SKILL_1_END;
                break;
            case EffectBindingAnimation.EBASKILL1LOOP:
                animationName = Constant.ROLE_ANIMATION_SKILL_1_LOOP;
                break;
            case EffectBindingAnimation.EBASKILLSTART:
                animationName = Constant.ROLE_ANIMATION_SKILL_START;
                break;
            case EffectBindingAnimation.EBASKILLEND:
                animationName = Constant.ROLE_ANIMATION_SKILL_END;
                break;
            case EffectBindingAnimation.EBAWALKPREPARE:
                animationName = Constant.ROLE_ANIMATION_WALK_PREPARE;
                break;
            case EffectBindingAnimation.EBAWALKSTART:
                animationName = Constant.ROLE_ANIMATION_WALK_START;
                break;
            case EffectBindingAnimation.EBAWALKEND:
                animationName = Constant.ROLE_ANIMATION_WALK_END;
                break;
            case EffectBindingAnimation.EBAWALKOVER:
                animationName = Constant.ROLE_ANIMATION_WALK_OVER;
                break;
            case EffectBindingAnimation.EBAAPPEAR:
                animationName = Constant.ROLE_ANIMATION_APPEAR;
                break;
            case EffectBindingAnimation.EBAATTACKPREPARE:
                animationName = Constant.ROLE_ANIMATION_ATTACK_PREPARE;
                break;
            case EffectBindingAnimation.EBAATTACKSTART:
                animationName = Constant.ROLE_ANIMATION_ATTACK_START;
                break;
            case EffectBindingAnimation.EBAATTACKEND:
                animationName = Constant.ROLE_ANIMATION_ATTACK_END;
                break;
            case EffectBindingAnimation.EBAATTACKOVER:
                animationName = Constant.ROLE_ANIMATION_ATTACK_OVER;
                break;
            case EffectBindingAnimation.EBASKILLPROC:
                animationName = Constant.ROLE_ANIMATION_SKILL_PROC;
                break;
            case EffectBindingAnimation.EBASKILLPROCPREPARE:
                animationName = Constant.ROLE_ANIMATION_SKILL_PROC_PREPARE;
                break;
            case EffectBindingAnimation.EBASKILLPROCSTART:
                animationName = Constant.ROLE_ANIMATION_SKILL_PROC_START;
                break;
            case EffectBindingAnimation.EBASKILLPROCEND:
                animationName = Constant.ROLE_ANIMATION_SKILL_PROC_END;
                break;
            case EffectBindingAnimation.EBASKILLPROCOVER:
                animationName = Constant.ROLE_ANIMATION_SKILL_PROC_OVER;
                break;
            case EffectBindingAnimation.EBAFORMCHANGE:
                animationName = Constant.ROLE_ANIMATION_FORM_CHANGE;
                break;
            case EffectBindingAnimation.EBASKILLSUMMON:
                animationName = Constant.ROLE_ANIMATION_SKILL_SUMMON;
                break;
            case EffectBindingAnimation.EBASKILLSUMMON1:
                animationName = Constant.ROLE_ANIMATION_SKILL_SUMMON_1;
                break;
            case EffectBindingAnimation.EBASUMMON1:
                animationName = Constant.ROLE_ANIMATION_SUMMON_1;
                break;
        }
        return animationName;
    }



    /// <summary>
    /// 放技能时候特效表演
    /// </summary>
    /// <param name="effectConfigName"></param>
    public void StartEffectByAsset(string effectConfigName, BaseProcess skillPro = null, bool isSkill = true)
    {
        // The asset arrives through a callback, possibly after the owner is gone, which is why
        // GetObject checks the role first.
        assetManager.AssetManager.Instance.GetAsset<EffectScriptableObject>(effectConfigName, (EffectScriptableObject _obj) =>
        {
            GetObject(effectConfigName, skillPro, isSkill, _obj);
        });
    }

    private void GetObject(string effectConfigName, BaseProcess skillPro, bool isSkill, EffectScriptableObject effectScriptableObject)
    {
        // Only RoleBase owners play skill effects; controllers built for traps, blocks or move
        // objects return here.
        if (this._roleBase == null || this._roleBase.gameObject == null)
            return;

        if (effectScriptableObject == null)
        {
            Debug.LogError(effectConfigName + "未找到!");
            return;
        }

        Transform parent = null;
        if (effectScriptableObject.BindingRoot == EffectBindingRoot.ERROLECONLY)
        {

            string boneRoot = effectScriptableObject.BoneRoot;
            if (_moveObject != null)
            {
                parent = TransfromUtils.FindChild(_moveObject.transform, boneRoot);
            }
            else if (_roleBase != null)
            {
                parent = TransfromUtils.FindChild(_roleBase.transform, boneRoot);
            }

        }
        else
        {
            // The container lookup result is cached even when Find returns null.
            if (!_effectRoleContainerDic.ContainsKey(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]))
            {
                _effectRoleContainerDic.Add(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot], _roleBase.Model.transform.Find(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]));
            }
            parent = _effectRoleContainerDic[GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]];
        }
        if (parent == null)
        {
            Log.Debug("挂点 没找到 : ", GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]);
            // Even without a parent the skill still resolves: the timed hurt, strike and end
            // events are scheduled, or, when this is not a skill, WaitOrDenfenseEffectEnd is
            // invoked at once.
            if (isSkill)
            {
                // All three times must be above -1; if any one is -1, none of the three events is
                // scheduled.
                if (effectScriptableObject.EffectHurtTime > -1 && effectScriptableObject.EffectStrikeTime > -1 && effectScriptableObject.EffectEndStrikeTime > -1)
                {
                    _roleBase.StartCoroutine(OnEffectHurtEvent(effectScriptableObject.EffectHurtTime, skillPro));
                    _roleBase.StartCoroutine(OnEffectStrikeEvent(effectScriptableObject.EffectStrikeTime, skillPro));
                    _roleBase.StartCoroutine(OnEffectEndEvent(effectScriptableObject.EffectEndStrikeTime, skillPro));
                }
            }
            else
            {
                _roleBase.Invoke("WaitOrDenfenseEffectEnd", 0);
            }

            return;
        }

        // The parent's local rotation and scale are reset on every play, so that nothing left on
        // the mount changes the effect.
        parent.localRotation = Quaternion.identity;
        parent.localScale = Vector3.one;

        GameObject effectObject = GameObject.Instantiate(effectScriptableObject.EffectPrefab, parent.transform, false) as GameObject;
        // Starts inactive; StartPlayEffect activates it one frame later, after it has been set up.
        effectObject.SetActive(false);
        SettingEffectByEffectType(effectObject.transform, effectScriptableObject.EffectType);
        SetEffectDirection(effectObject, effectScriptableObject.NeedDirection);

        var psList = effectObject.GetComponentsInChildren<ParticleSystem>();
        var animatorArray = effectObject.GetComponentsInChildren<Animator>();

        float destroyObjectTime = 0;

        foreach (var ps in psList)
        {
            // Lifetime is the largest duration + start delay + start lifetime over all particle
            // systems, using only the constant parts; for example 1 + 0.2 + 0.5 gives 1.7 seconds.
            destroyObjectTime = Mathf.Max(destroyObjectTime, ps.main.duration + ps.main.startDelay.constant + ps.main.startLifetime.constant);
        }
        foreach (var animator in animatorArray)
        {
            if (animator.runtimeAnimatorController != null)
            {
                var aniClips = animator.runtimeAnimatorController.animationClips;
                foreach (var aniClip in aniClips)
                {
                    // Animator clips can raise that time, for example a 2.0-second clip replaces
                    // 1.7; an effect with neither particles nor clips keeps 0.
                    destroyObjectTime = Mathf.Max(destroyObjectTime, aniClip.length);
                }
            }
        }

        if (isSkill)
        {
            if (effectScriptableObject.EffectHurtTime > -1 && effectScriptableObject.EffectStrikeTime > -1 && effectScriptableObject.EffectEndStrikeTime > -1)
            {
                _roleBase.StartCoroutine(OnEffectHurtEvent(effectScriptableObject.EffectHurtTime, skillPro));
                _roleBase.StartCoroutine(OnEffectStrikeEvent(effectScriptableObject.EffectStrikeTime, skillPro));
                _roleBase.StartCoroutine(OnEffectEndEvent(effectScriptableObject.EffectEndStrikeTime, skillPro));
            }
        }
        else
        {
            // A non-skill effect reports its end on the role by method name once the computed
            // lifetime has passed.
            _roleBase.Invoke("WaitOrDenfenseEffectEnd", destroyObjectTime);
        }

        _roleBase.StartCoroutine(StartPlayEffect(effectObject, psList));

        _roleBase.StartCoroutine(OnPlaySound(effectConfigName));

        // The instance is destroyed 0.1 seconds after the computed lifetime, and it is always a
        // new instance, never cached.
        GameObject.Destroy(effectObject, destroyObjectTime + 0.1f);
    }

    /// <summary>
    /// 播放特效
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="psList"></param>
    /// <returns></returns>
    private IEnumerator StartPlayEffect(GameObject obj, ParticleSystem[] psList)
    {
        // Waits one frame; the null check also catches an object that was destroyed in the
        // meantime.
        yield return 0;

        if (obj != null)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭播放的特效
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private IEnumerator StopPlayEffect(GameObject obj, float delay, EffectScriptableObject effectScriptableObject)
    {
        yield return new WaitForSeconds(delay);
        if (obj != null)
        {
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// 特效伤害的时间
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnEffectHurtEvent(float hurtTime, BaseProcess skillPro = null)
    {
        yield return new WaitForSeconds(hurtTime);

        if (_roleBase != null)
        {
            _roleBase.EffectHurt(skillPro);
        }
    }

    private IEnumerator OnEffectStrikeEvent(float strikeTime, BaseProcess skillPro = null)
    {
        yield return new WaitForSeconds(strikeTime);

        if (_roleBase != null)
        {
            _roleBase.EffectStrike(skillPro);
        }
    }

    private IEnumerator OnEffectEndEvent(float endTime, BaseProcess skillPro = null)
    {
        yield return new WaitForSeconds(endTime);

        if (_roleBase != null)
        {
            _roleBase.EffectEnd(skillPro);
        }
    }

    private IEnumerator OnPlaySound(string effectConfigName)
    {
        var audioes = DataHelper.GetEffectAudios(effectConfigName);

        if (audioes != null && audioes.Count > 0)
        {
            // Waits only for the first entry's startTime, then plays every listed sound in the
            // same frame.
            yield return new WaitForSeconds(audioes[0].startTime);

            foreach (var audio in audioes)
            {
                var roleData = _roleBase == null ? null : _roleBase.GetRoleData();
                // The sound id is the role's prototypeId when role data exists, and otherwise the
                // audio name, as it always is for trap owners.
                var roleId = roleData == null ? audio.audioName : _roleBase.GetRoleData().prototypeId.ToString();
                if (_roleBase != null)
                {
                    APIGame.audioManager.PlayRoleSoundFx(roleId, _roleBase.GetRoleResource().animation, audio.audioName, false, 0);
                }
                else if (_trapBase != null)
                {
                    APIGame.audioManager.PlayRoleSoundFx(roleId, _trapBase.GetRoleResource().animation, audio.audioName, false, 0);
                }
            }
        }

    }

    /// <summary>
    /// 对每个特效的设置
    /// </summary>
    /// <param name="tf"></param>
    /// <param name="effectType"></param>
    private void SettingEffectByEffectType(Transform tf, EffectType effectType)
    {
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;
        tf.localScale = Vector3.one;
        switch (effectType)
        {
            case EffectType.EffectTypeCommonEffect:
                break;
            case EffectType.EffectTypeCommonPkSkill:
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight");
                break;
            case EffectType.EffectTypeCommonPveSkill:
                tf.localRotation = Quaternion.Euler(-65, 0, 0);
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight");
                ChangeEffectScale(tf);
                break;
            case EffectType.EffectTypeCommonUI:
                TransfromUtils.SetTransforLayer(tf.gameObject, "FightEffect");
                break;
            case EffectType.EffectTypeUIEffect:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A state whose name can't be resolved changes nothing; otherwise the previous state's effects
    /// are hidden and the scan flag is reset so the new state's effects can play.
    /// </summary>
    public void OnStateEnter(Animator animator, AnimatorStateInfo info)
    {
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null)
        {
            return;
        }

        isPlayEffect = false;

        foreach (var effect in _playedEffect)
        {
            if (_effectCache.ContainsKey(effect.name))
            {
                _effectCache[effect.name].gameObject.SetActive(false);
            }
        }
        _playedEffect.Clear();
    }

    /// <summary>
    /// Runs each frame of a state until every keyed effect has been created or the state changes.
    /// </summary>
    public void OnStateUpdate(Animator animator, AnimatorStateInfo info)
    {
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null || this.isPlayEffect)
        {
            return;
        }


        if (!_dictionary.ContainsKey(animationName))
        {
            return;
        }

        bool allPlayed = true;
        foreach (var effectScriptableObject in _dictionary[animationName])
        {
            if (_playedEffect.Contains(effectScriptableObject))
            {
                continue;
            }
            // Normalized time is clamped to 0..1, so a looping state past its first pass counts as
            // 1; with FramePlayTime 0.4, time 0.5 creates the effect, while 0.3 waits and keeps
            // allPlayed false.
            if (Mathf.Clamp01(info.normalizedTime) >= effectScriptableObject.FramePlayTime)
            {
                CreateEffect(effectScriptableObject);
            }
            else
            {
                allPlayed = false;
            }
        }

        isPlayEffect = allPlayed;
    }

    public void OnStateExit(Animator animator, AnimatorStateInfo info)
    {
        // Exit changes no effects; they stay until the next OnStateEnter hides them.
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null)
        {
            return;
        }
    }
}
