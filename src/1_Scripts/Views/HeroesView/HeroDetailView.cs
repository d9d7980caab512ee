/*
 * Shows one hero at full screen: rarity, attack type, attributes, skills, tags, collection
 * progress and an animated model seen through a camera limited to the Fight and FightEffect
 * layers. RefreshData loads the HeroDetailVO for an id, and AddEffectToView draws it through
 * SetHeroInformation. Arrow buttons, swipes and form changes replace _mercenaryID and
 * _heroDetailData together and then call SetHeroInformation again. A view-model UpgradeHero event
 * runs a two-second DOTween timeline over progress, attributes, skills and experience stars.
 * Clicks cycle the model's actions, and each UI_HERO_DETAIL_ANIMATION_COMPLETE event steps a
 * prepare, start, loop, end chain back to stand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using gameObjectFactory;

/// <summary>
/// Extends FullScreenWindowView. The base class provides uiComponents, effectDic, ShowUIEffect and
/// DestroyUIEffect, which these overrides use throughout.
/// </summary>
public class HeroDetailView : FullScreenWindowView
{
    public const string                 UI_RES_NAME = "HeroDetailPanel";
    private static string                       UNSORTING_ORDER_TAG = "UNSORTING_ORDER_TAG";          //技能数量大于2的时候用排序方法失效了，先设置个不能排序的tag


    /// <summary>
    /// Sets how many seconds a looping clip (cheer, idle, walk, skill or attack loop) keeps
    /// repeating. RoleAnimationCallback divides it by the finished clip's length and rounds up to
    /// get the repeat count. PlayAnimation and the upgrade timeline overwrite it before they start
    /// a clip.
    /// </summary>
    private float                               _loopAnimationTime = 1.5f;
    /// <summary>
    /// _offsetTime and _offsetDistance gate a swipe in OnDrag. A hero switch fires only after more
    /// than 0.01 seconds of accumulated drag time and at least 100 units of horizontal travel since
    /// _lastPos.
    /// </summary>
    private float                               _offsetTime = 0.01f;
    private float                               _offsetDistance = 100f;

    private GameObject                          _heroAttributes;
    private GameObject                          _rarityImage;
    private GameObject                          _leftHero;
    private GameObject                          _skillContent;
    private GameObject                          _attributeContent;
    private GameObject                          _attribute;
    private GameObject                          _heroTagItem;
    private GameObject                          _heroTagItems_0;
    private GameObject                          _heroTagItems_1;
    private GameObject                          _animationPos;

    private Button                              _leftButton;
    private Button                              _rightButton;
    private Button                              _promptButton;
    private Button                              _upgradeButton;
    /// <summary>
    /// Button laid over the model. Its click cycles actions, and its down, drag and up handlers
    /// drive swiping between heroes.
    /// </summary>
    private Button                              _changeAnimation;
    private Button                              _handBookButton;
    private Button                              _formChangeButton;
    private Button                              _playAudiobutton;
    private Text                                _formChangeText;
    
    private Slider                              _progressBar;
    private Text                                _progressText;
    private Image                               _progressArrow;
    private Image                               _attackType;
    private Image                               _rarityBG;
    private Image                               _cutLine;

    private UIText                              _rarityText;
    private Text                                _attackTypeText;
    private Text                                _skillsText;
    private UIText                              _buttonText;
    private Text                                _uncollectText;

    private HeroDetailVO                        _heroDetailData;
    private HeroesViewModel                     _viewModel;
    private AttributeItem                       _attrItem;
    private SkillIcon                           _skillIcon;
    /// <summary>
    /// Id of the hero on screen. While heroForm is true it is the shapeshift-table id of the
    /// alternate form, so navigation first maps it back through that entry's shapeshift field.
    /// </summary>
    private int                                 _mercenaryID;
    /// <summary>
    /// Taken from the second RefreshData argument. When true, the arrow buttons are hidden and the
    /// swipe handlers are not attached, so the hero cannot be changed from this screen.
    /// </summary>
    private  bool                               _isFromFormation;
    private Camera                              _rtCamera;
    [HideInInspector]
    private RawImage                            _heroRawImage;

    /// <summary>
    /// _roleBase is the instantiated model holder. _roleObject is the reflection-created script
    /// object that supplies scale and walk type for the current hero. SetHeroAnimation replaces
    /// both on each hero change.
    /// </summary>
    private RoleBase                            _roleBase;
    private RoleObject                          _roleObject;

    private GameObject                          _skillIconObj;

    /// <summary>
    /// Skill icons keyed by the keys of the level's skill dictionary. RefreshSkills also reads them
    /// by position 0 to Count-1, and ClearEffect uses the keys to find effects named "skill" plus
    /// key.
    /// </summary>
    private Dictionary<int, SkillIcon>          _skillIcons = new Dictionary<int, SkillIcon>();
    /// <summary>
    /// Attribute rows keyed by attribute id. An effect on a row is registered as "attribute" plus
    /// its id.
    /// </summary>
    private Dictionary<int, AttributeItem>      _attrItems = new Dictionary<int, AttributeItem>();
    /// <summary>
    /// Attribute values of the level currently shown, sorted by id. RefreshAttribute compares the
    /// next level against them and then replaces them.
    /// </summary>
    private Dictionary<int, float>              _attributes;
    /// <summary>
    /// Header title kept so the VIEW_STACK_CHANGED handler can resend it when this view is back on
    /// top of the stack.
    /// </summary>
    private string                              _titleText;

    private GameObject                          _progressBarEffectPos;
    private GameObject                          _heroUpdateEffectPos;
    private GameObject                          _buttonEffectPos;
    private GameObject                          _BGGlowEffectPos;
    /// <summary>
    /// Counts finished repeats of the current looping clip. It is reset to 0 when a counted loop
    /// ends and when a single-clip skill or attack completes.
    /// </summary>
    private int                                 _loopAnimationPlayNum;

    /// <summary>
    /// Keys into the base effectDic. CreateEffect and SetHeroInformation test these keys before
    /// creating, so effects are not duplicated.
    /// </summary>
    private const string    glow                = "glow";
    private const string    upgradeEffect       = "upgradeEffect";
    private const string    progressEffect      = "progressEffect";

    private Animation                           _expAnimation;
    private Text                                _expText;
    private GameObject                          _expStarEffectPos;
    private GameObject                          _expStarEffectFirstPos;
    private GameObject                          _expStarEffectSecondPos;

    /// <summary>
    /// _lastPos is where the last counted swipe step began, _currentPos is the latest pointer
    /// position, and _timer is the drag time since that step.
    /// </summary>
    private Vector2                             _lastPos;
    private Vector2                             _currentPos;
    /// <summary>
    /// Direction of the switch already made in the current gesture. OnMouseUp resets it to
    /// nullVector.
    /// </summary>
    private slideDirection                      _currentDirection;
    private float                               _timer;
    /// <summary>
    /// Names of the non-empty clip buckets for the current hero, in the order
    /// LoopChangeHeroAnimation cycles through them.
    /// </summary>
    private List<string>                        _currentAnimationClipsName;
    private List<AnimationClip>                 _animationClips;
    /// <summary>
    /// Eight fixed buckets keyed by action name. InitAnimationClips adds the keys once, and later
    /// heroes only clear and refill the lists, so indexing by these keys never misses.
    /// </summary>
    private Dictionary<string, List<AnimationClip>> _animationClipDic = new Dictionary<string, List<AnimationClip>>(8);
    private string                              _lastAnimationName = Constant.ROLE_ANIMATION_STAND;
    private string                              _currentAnimationName = Constant.ROLE_ANIMATION_STAND;

    /// <summary>
    /// True while the alternate (shapeshift) form is shown. OnEnter resets it, and the left and
    /// right switches drop back to the regular form.
    /// </summary>
    private bool                                heroForm = false;

    private int                                 _currentRoleAnimationNum;                  //获取这个英雄身上拥有动作的数量
    private int                                 _clickNum;                                 //点击按钮的次数

    /// <summary>
    /// nullVector means no switch has happened yet in the current drag, so a step in either
    /// direction may fire.
    /// </summary>
    private enum slideDirection
    {
        nullVector = 0,
        left = 1,
        right = 2
    }

    /// <summary>
    /// Order matters here: InitComponents must assign _rtCamera before its culling mask is set.
    /// Init should run once per instance, because InitAnimationClips calls Dictionary.Add on a
    /// field that is not recreated, and Add throws on a key that already exists.
    /// </summary>
    public override void Init()
    {
        base.Init();

        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponents();
        // Math.Pow(2, layer) is the layer's bit, and adding two distinct bits equals OR-ing them;
        // layers 8 and 9 give 256 + 512 = 768. A layer name that does not exist yields layer -1,
        // whose 0.5 casts to 0 and adds nothing.
        _rtCamera.cullingMask = (int) Math.Pow(2, LayerMask.NameToLayer("Fight")) + (int) Math.Pow(2, LayerMask.NameToLayer("FightEffect"));
        // Recreated so each Init starts with empty icon and attribute maps.
        _skillIcons = new Dictionary<int, SkillIcon>();
        _attrItems = new Dictionary<int, AttributeItem>();
        InitAnimationClips();                                                                           //初始化动作clips
    }


    /// <summary>
    /// Every index below must match the order of the lists on the panel prefab's UIComponents. If
    /// an entry moves in the prefab, the wrong control gets bound with no error.
    /// </summary>
    private void InitComponents()
    {
        // Buttons
        _leftButton = uiComponents.buttons[0];
        _rightButton = uiComponents.buttons[1];
        _promptButton = uiComponents.buttons[3];
        _upgradeButton = uiComponents.buttons[6];
        _handBookButton = uiComponents.buttons[7];
        _formChangeButton = uiComponents.buttons[8];
        _playAudiobutton = uiComponents.buttons[9];
        _formChangeText = uiComponents.texts[0];
        _formChangeText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_022");

        _rarityImage = uiComponents.objs[0];
        _leftHero = uiComponents.objs[1];
        _animationPos = uiComponents.objs[3];
        _rtCamera = uiComponents.objs[4].GetComponent<Camera>();
        // Fixes the render camera's aspect at 1, so the model image is square whatever the screen
        // shape.
        _rtCamera.aspect = 1;

        _progressBar = uiComponents.sliders[0];
        _progressText = _progressBar.GetComponent<UIComponents>().texts[0];
        _progressArrow = _progressBar.GetComponent<UIComponents>().images[0];
        _attackType = _rarityImage.GetComponent<UIComponents>().images[0];
        _rarityBG = _rarityImage.GetComponent<Image>();
        _rarityText = _rarityImage.GetComponent<UIComponents>().texts[0] as UIText;
        _attackTypeText = _rarityImage.GetComponent<UIComponents>().texts[1];
        
        _heroAttributes = uiComponents.objs[2];
        _skillsText = _heroAttributes.GetComponent<UIComponents>().texts[0];
        _buttonText = _heroAttributes.GetComponent<UIComponents>().texts[1] as UIText;
        _uncollectText = _heroAttributes.GetComponent<UIComponents>().texts[2];
        _cutLine = _heroAttributes.GetComponent<UIComponents>().images[0];
        _skillContent = _heroAttributes.GetComponent<UIComponents>().objs[1];
        _skillIconObj = _skillContent.GetComponent<UIComponents>().objs[0];
        // The component is added to the template itself, so every pooled copy drawn from it
        // already carries the SkillIcon that SetHeroSkill and RefreshSkills fetch. The attribute
        // template below gets AttributeItem the same way.
        _skillIcon = _skillIconObj.AddComponent<SkillIcon>();
        _attributeContent = _heroAttributes.GetComponent<UIComponents>().objs[0];
        _attribute = _attributeContent.GetComponent<UIComponents>().objs[0];
        _attrItem = _attribute.AddComponent<AttributeItem>();

        _heroTagItems_0 = _leftHero.GetComponent<UIComponents>().objs[1];
        _heroTagItems_1 = _leftHero.GetComponent<UIComponents>().objs[2];
        _heroTagItem = _leftHero.GetComponent<UIComponents>().objs[3];
        _changeAnimation = _leftHero.GetComponent<UIComponents>().buttons[0];

        _heroRawImage = uiComponents.objs[5].GetComponent<RawImage>();
        _progressBarEffectPos = _leftHero.GetComponent<UIComponents>().objs[5];
        _heroUpdateEffectPos = _leftHero.GetComponent<UIComponents>().objs[6];
        _buttonEffectPos = _heroAttributes.GetComponent<UIComponents>().objs[2];
        _BGGlowEffectPos = _leftHero.GetComponent<UIComponents>().objs[7];

        _expText = _leftHero.GetComponent<UIComponents>().texts[2];
        _expStarEffectPos = _leftHero.GetComponent<UIComponents>().objs[8];
        _expStarEffectFirstPos = _leftHero.GetComponent<UIComponents>().objs[9];
        _expStarEffectSecondPos = _leftHero.GetComponent<UIComponents>().objs[10];
        _expAnimation = _expText.gameObject.GetComponent<Animation>();
    }

    /// <summary>
    /// These eight keys are the only buckets DivideAnimationClips fills. Every bucket the play
    /// methods index must be one of them.
    /// </summary>
    private void InitAnimationClips()
    {
        _animationClipDic.Add(Constant.ROLE_ANIMATION_ATTACK, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_ATTACK_1, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL_1, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL_2, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_WALK, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_CHEER, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_IDLE_1, new List<AnimationClip>());
    }

    // 界面参数传递，初始化界面数据
    public override void RefreshData(object obj)
    {
        base.RefreshData(obj);
        // 从模块传递过来的数据
        object[] objs = obj as object[];
        // obj is expected to be an object[] whose first entry is the hero id and whose second is a
        // bool or null. Null is read as not opened from the formation screen.
        _mercenaryID = (int) objs[0];
        _isFromFormation = objs[1] != null ? (bool)objs[1] : false;

        // Static labels are localised again each time the view receives data.
        _skillsText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_001");
        _buttonText.text = APIGame.LOC_TEXT("BUTTON_001");
        _uncollectText.text = APIGame.LOC_TEXT("HEROES_VIEW_005");

        _viewModel = APIGame.viewModelManager.heroesViewModel;


        //根据英雄Id获取英雄详情数据，isCollected = false表示未被收集
        _heroDetailData = HeroDetailVO.GetHeroDetail(_mercenaryID, 1);
    }

    /// <summary>
    /// Slides the left panel in from past the left edge and the right panel in from the right. Each
    /// slide takes 0.25 seconds and starts after a 0.1 second delay.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        heroForm = false;
        float duration = 0.25f;
        RectTransform leftTrs = _leftHero.transform as RectTransform;
        RectTransform rightTrs = _heroAttributes.transform as RectTransform;
        float leftBeginX = 0;
        if(APIGame.viewManager.isIphoneX) {
            // Screen width divided by scaleFactor is the width in canvas units. The panel starts
            // half a screen plus half its own width left of centre. Example: width 1920 and scale
            // 1.5 give 640, so a 400-wide panel starts at -840 and the tween moves it to -440. The
            // isIphoneX branch shifts both points 72 to the right.
            leftBeginX = -APIGame.viewManager.ScreenWidth / APIGame.viewManager.scaleFactor / 2 - leftTrs.GetWidth() / 2;
            leftBeginX += 72;
        } else {
            leftBeginX = -APIGame.viewManager.ScreenWidth / APIGame.viewManager.scaleFactor / 2 - leftTrs.GetWidth() / 2;
        }
        leftTrs.localPosition = new Vector2(leftBeginX, leftTrs.localPosition.y);
        // The right panel starts shifted by its own width and moves to an anchored x of -12.
        rightTrs.anchoredPosition = new Vector2(rightTrs.GetWidth(), rightTrs.anchoredPosition.y);
        Utils.SetTimeout(() =>{
            leftTrs.DOLocalMoveX(leftBeginX + leftTrs.GetWidth(), duration);
            rightTrs.DOAnchorPosX(-12, duration);
        }, 0.1f);
        _expText.gameObject.SetActive(false);                                                       //所有界面动画播无完毕后经验的文字显示
    }

    /// <summary>
    /// CreateEffect must run before ClearEffect, which deactivates the holders of the effects just
    /// made; the upgrade timeline turns them back on. The arrow buttons are only set for collected
    /// heroes, so for an uncollected hero they keep their previous state.
    /// </summary>
    public override void AddEffectToView()
    {
        base.AddEffectToView();

        CreateEffect();
        ClearEffect();
        SetHeroInformation(_heroDetailData);

        if (_heroDetailData.isCollected)
        {
            if (_isFromFormation)
            {
                _leftButton.gameObject.SetActive(false);
                _rightButton.gameObject.SetActive(false);
            }
            else
            {
                _leftButton.gameObject.SetActive(true);
                _rightButton.gameObject.SetActive(true);
            }
        }
    }

    // 创建特效，只创建一次
    private void CreateEffect()
    {
        // Both effects sit under holders on the left panel. ClearEffect hides those holders, and
        // the upgrade timeline shows them at 0.2 and 0.4 seconds.
        if (!effectDic.ContainsKey(progressEffect))
        {
            ShowUIEffect(progressEffect, "ui_hero_upgrade_collection", _progressBarEffectPos.transform, "ui_effect", null, "FontUI");
        }
        if (!effectDic.ContainsKey(upgradeEffect))
        {
            ShowUIEffect(upgradeEffect, "ui_hero_upgrade_avatar", _heroUpdateEffectPos.transform, "ui_effect", null, "FontUI");
        }
    }

    /// <summary>
    /// UIEventTrigger handlers are assigned with =, so calling this again replaces them. The
    /// view-model events use +=, so each call adds one more subscription until RemoveListener
    /// removes one.
    /// </summary>
    public override void AddListener()
    {

        UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
        UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
        UIEventTrigger.Get(_promptButton).onClick = OnClickPromptButton;
        UIEventTrigger.Get(_upgradeButton).onClick = OnClickUpgrade;
        UIEventTrigger.Get(_changeAnimation).onClick = LoopChangeHeroAnimation;
        UIEventTrigger.Get(_handBookButton).onClick = OnHandbookClick;
        UIEventTrigger.Get(_formChangeButton).onClick = OnFormChangeClick;

        UIEventTrigger.Get(_playAudiobutton).onClick = OnPlayClick;
        // From the formation screen the model still takes clicks for action cycling but gets no
        // drag handlers, so swiping cannot change the hero. The handlers are set to null so none
        // remain from an earlier opening.
        if (_isFromFormation)
        {
            UIEventTrigger.Get(_changeAnimation).onDown = null;
            UIEventTrigger.Get(_changeAnimation).onDrag = null;
            UIEventTrigger.Get(_changeAnimation).onUp = null;
        }
        else
        {
            UIEventTrigger.Get(_changeAnimation).onDown = OnMouseDown;
            UIEventTrigger.Get(_changeAnimation).onDrag = OnDrag;
            UIEventTrigger.Get(_changeAnimation).onUp = OnMouseUp;
        }



        APIGame.eventManager.Register(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);

        // When this view becomes the top of the view stack again, the header gets this hero's
        // title back.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _titleText);
            }
        });

        // UpgradeHero starts the upgrade timeline. RefreshHeroDetail reloads the progress bar and
        // button when the shown hero's data changes elsewhere.
        _viewModel.UpgradeHero += UpgradeHeroCallBack;
        _viewModel.RefreshHeroDetail += RefreHeroDetail;
    }

    /// <summary>
    /// Starts a gesture with both positions at the press point and the timer at zero, so the first
    /// step measures from where the pointer went down.
    /// </summary>
    private void OnMouseDown(GameObject go)
    {
        _lastPos = Input.mousePosition;
        _currentPos = Input.mousePosition;
        _timer = 0;
    }

    private void OnDrag(GameObject go, object data)
    {
        PointerEventData pointerEventData = data as PointerEventData;
        // Turning off eligibleForClick stops a drag from also counting as a click on release,
        // which would otherwise cycle the model's action.
        pointerEventData.eligibleForClick = false;
        _currentPos = Input.mousePosition;
        

        float offsetValue = Math.Abs(_currentPos.x - _lastPos.x);

        _timer += Time.deltaTime;

        // Example: the pointer moves from x 500 to 380; once 120 reaches 100 and the timer has
        // passed 0.01 seconds, a left switch fires. _lastPos then becomes 380 and the timer
        // restarts. Further steps in the same direction return before _lastPos moves, so they fire
        // nothing until OnMouseUp or a move the other way.
        if (_timer > _offsetTime && offsetValue >= _offsetDistance)
        {
            //left 区分左右
            if (_currentPos.x < _lastPos.x)
            {
                if (_currentDirection == slideDirection.left)
                    return;
                _currentDirection = slideDirection.left;
                LeftChangeHero();
                Log.Debug(_lastPos.x, _currentPos.x, "left");
            }
            //Right 区分左右
            if (_currentPos.x > _lastPos.x)
            {
                if (_currentDirection == slideDirection.right)
                    return;
                _currentDirection = slideDirection.right;
                RightChangeHero();
                Log.Debug(_lastPos.x, _currentPos.x, "Right");
            }
            _lastPos = _currentPos;
            _timer = 0;
        }  
    }

    private void OnMouseUp(GameObject go)
    {
        // Ending the gesture lets the next drag switch in either direction.
        _currentDirection = slideDirection.nullVector;
    }

    /// <summary>
    /// Clears the click handlers. It also unsubscribes the animation-complete callback and both
    /// view-model events, using the same method groups that AddListener subscribed.
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_leftButton).onClick = null;
        UIEventTrigger.Get(_rightButton).onClick = null;
        UIEventTrigger.Get(_promptButton).onClick = null;
        UIEventTrigger.Get(_upgradeButton).onClick = null;
        UIEventTrigger.Get(_changeAnimation).onClick = null;
        UIEventTrigger.Get(_formChangeButton).onClick = null;
        UIEventTrigger.Get(_playAudiobutton).onClick = null;

        APIGame.eventManager.UnRegister(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);

        _viewModel.UpgradeHero -= UpgradeHeroCallBack;
        _viewModel.RefreshHeroDetail -= RefreHeroDetail;
    }

    public override void OnExit()
    {
        // Expects a model to exist, as built by SetHeroAnimation during AddEffectToView. The
        // model, the per-row and per-icon effects and the glow are removed, so the next opening
        // rebuilds them for whatever hero it shows.
        base.OnExit();

        Destroy(_roleBase.gameObject);
        ClearEffect();
        DestroyUIEffect(glow);
    }

    private void OnHandbookClick(GameObject obj)
    {
        // Passes the current id to HeroesModule. While heroForm is true, that id belongs to the
        // alternate form.
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroLevelhandbookView_show", _mercenaryID);
    }

    /// <summary>
    /// Redraw used by every path that changes the hero. It resolves the Mercenary, toggles the form
    /// and video buttons, and restyles rarity and attack type. It then recreates the glow; rebuilds
    /// the model, attributes, skills, tags and progress bar; sets the title; and removes the hero's
    /// new-mercenary record.
    /// </summary>
    private void SetHeroInformation(HeroDetailVO vo)//设置英雄信息
    {
        // An id missing from the regular table is looked up in the shapeshift table, which is how
        // alternate-form ids resolve.
        Mercenary mercenary = DataHelper.GetMercenary(vo.id);
        if (mercenary == null)
        {
            mercenary = DataHelper.GetMercenaryShapeshift(vo.id);
        }
        if (mercenary.MercenaryShapeshift() != null)
        {
            _formChangeButton.gameObject.SetActive(true);
        }
        else
        {
            _formChangeButton.gameObject.SetActive(false);
        }
        

        // The video button appears when there is a video entry for the current language or one
        // under "default". OnPlayClick tries them in the same order.
        if (DataHelper.GetMercenaryVideo(_mercenaryID,APIGame.languageManager.language) != null || DataHelper.GetMercenaryVideo(_mercenaryID, "default") != null)
        {
            _playAudiobutton.gameObject.SetActive(true);
        }
        else
        {
            _playAudiobutton.gameObject.SetActive(false);
        }

        //设置英雄的稀有度图片背景
        UIUtils.SetSprite(_rarityBG, vo.levleBGImage);

        //设置英雄的攻击类型图片背景
        UIUtils.SetSprite(_attackType, vo.attackTypeImage);

        //设置英雄的稀有度
        if (vo.rarity == 1)
        {
            // Rarity 1 to 4 each map to a style. Any other value skips all four branches and keeps
            // the style set for the previous hero.
            _rarityText.StyleType = UITextStyleType.Rarity_1;
        }
        else if (vo.rarity == 2)
        {
            _rarityText.StyleType = UITextStyleType.Rarity_2;
        }
        else if (vo.rarity == 3)
        {
            _rarityText.StyleType = UITextStyleType.Rarity_3;
        }
        else if (vo.rarity == 4)
        {
            _rarityText.StyleType = UITextStyleType.Rarity_4;
        }
        _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_012") + ": " + vo.rarityText;
        //设置英雄的攻击类型

        _attackTypeText.text = vo.attackType;
        // The glow belongs to the hero, so an existing one is destroyed before the new hero's glow
        // is created under the same key.
        if (effectDic.ContainsKey(glow))
        {
            DestroyUIEffect(glow);
        }
        ShowUIEffect(glow, vo.heroBGGlow, _BGGlowEffectPos.transform, "ui_effect", null, "Fight");

        // SetHeroAnimation destroys and rebuilds the model. The other four setters rebuild their
        // rows from pooled copies of hidden templates.
        SetHeroAnimation(vo);
        SetHeroAttribute(vo);
        SetHeroSkill(vo);
        SetHeroTag(vo);
        SetProgressBar(vo);
        
        //如果英雄没有解锁，则把升级相关按钮隐藏，否则显示
        if (!vo.isCollected)
        {
            _upgradeButton.gameObject.SetActive(false);
            _uncollectText.gameObject.SetActive(true);
        }
        else
        {
            _upgradeButton.gameObject.SetActive(true);
            _uncollectText.gameObject.SetActive(false);
        }
        //最大等级与未收集文本显示不一致
        if (vo.upgradeRequired!=null || !vo.isCollected)
        {
            _titleText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_017", vo.level.level, vo.name);

        }
        else
        {
            _titleText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_021", vo.level.level, vo.name);
        }
        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _titleText);
        RefreshUpdateButton(vo);

        //设置英雄的新的状态，把召唤界面物体脚本设置为非
        GameData.actor.RemoveNewMercenaryRecord(vo.id);
    }

    /// <summary>
    /// Four states. Uncollected shows -/- with no fill and a grey arrow. Collected below the
    /// requirement shows amount/consume. Collected at or above it shows a full bar. No further
    /// upgrade shows amount/MAX.
    /// </summary>
    private void SetProgressBar(HeroDetailVO vo)
    {
        if (vo.isCollected)
        {
            UIUtils.UnGreyImage(_progressArrow);
            _progressBar.fillRect.gameObject.SetActive(true);
            if (vo.upgradeRequired != null)                                   //可升到下一级
            {
                _progressArrow.gameObject.SetActive(true);
                // Example: amount 6 and consume 10 give maxValue 10, value 6, a 60 percent fill
                // and the text 6/10.
                if (vo.amount < vo.upgradeRequired.consume)                    //积攒的英雄保证数量充足，还未达稀有度要求保证数量
                {
                    _progressBar.maxValue = vo.upgradeRequired.consume;
                    _progressBar.value = vo.amount;
                    _progressText.text = string.Format("{0}/{1}", vo.amount, vo.upgradeRequired.consume);
                    UIUtils.SetSprite(_progressArrow, "icon_up_3");
                    UIUtils.SetSprite(_progressBar.fillRect.GetComponent<Image>(), "progress_2_3");
                }
                else                                                            //积攒的英雄达到或超过保证数量，积攒为此英雄提供的英雄经验充足
                {
                    // maxValue then takes the slider's value, so the bar is full. With amount 12
                    // and consume 10, the text still reads 12/10.
                    _progressBar.value = vo.amount;
                    _progressBar.maxValue = _progressBar.value;
                    _progressText.text = string.Format("{0}/{1}", vo.amount, vo.upgradeRequired.consume);
                    UIUtils.SetSprite(_progressArrow, "icon_up_2");
                    UIUtils.SetSprite(_progressBar.fillRect.GetComponent<Image>(), "progress_2_2");
                }
            }
            else                                                                //该英雄不可再升级，进度条为满
            {
                // maxValue is set to whatever value the slider already holds, which fills the bar.
                _progressBar.maxValue = _progressBar.value;
                _progressText.text = string.Format("{0}/{1}", vo.amount, "MAX");
                UIUtils.SetSprite(_progressBar.fillRect.GetComponent<Image>(), "progress_2_1");
                _progressArrow.gameObject.SetActive(false);
            }
        }
        else
        {
            _progressBar.fillRect.gameObject.SetActive(false);
            _progressText.text = "-/-";
            UIUtils.GreyImage(_progressArrow);
        }

    }

    private void SetHeroAttribute(HeroDetailVO vo)
    {
        _attributes = vo.level.GetAttributes();
        // OrderBy followed by ToDictionary rebuilds the map in ascending id order. Rows are
        // created in that order, which fixes their display order.
        _attributes = _attributes.OrderBy(p => p.Key).ToDictionary(o => o.Key, o => o.Value);
        _attrItems.Clear();
        GameObjectPool.ClearObject(_attrItem.gameObject);
        foreach (var item in _attributes)
        {
            // A row appears for every non-zero attribute, and for ids 21 to 26 even when their
            // value is zero.
            if (item.Value != 0 || item.Key == 23 || item.Key == 24 || item.Key == 21 || item.Key == 22 || item.Key == 25 || item.Key == 26)
            {
                MercenaryAttribute mercenaryAttribute = DataHelper.GetMercenaryAttribute(item.Key);
                GameObject cachedItem = GameObjectPool.GetObject(_attrItem.gameObject).obj;
                cachedItem.SetActive(true);
                AttributeItem attrItem = cachedItem.GetComponent<AttributeItem>();
                attrItem.InitComponent();
                attrItem.setAttribute(mercenaryAttribute, item.Value.ToString());
                attrItem.transform.SetParent(_attributeContent.transform, false);
                // _attrItems was cleared above and ids are dictionary keys, so Add meets each id
                // once.
                _attrItems.Add(item.Key, attrItem);
            }
        }
        // The template is moved out of the content and hidden after use, so it is not laid out as
        // a row of its own. Later copies are still drawn from it.
        _attribute.transform.SetParent(this.transform);
        _attribute.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the icon row in the skill dictionary's order, one pooled copy per skill. Icons are
    /// keyed like the dictionary so RefreshSkills can match upgraded skills.
    /// </summary>
    private void SetHeroSkill(HeroDetailVO vo)
    {
        _skillIcons.Clear();
        Dictionary<int, Skill> skills = vo.level.skills;
        GameObjectPool.ClearObject(_skillIcon.gameObject);
        foreach (var item in skills)
        {
            GameObject cachedItem = GameObjectPool.GetObject(_skillIcon.gameObject).obj;
            cachedItem.SetActive(true);
            SkillIcon skillIcon = cachedItem.GetComponent<SkillIcon>();
            skillIcon.InitComponent();
            skillIcon.transform.SetParent(_skillContent.transform, false);
            skillIcon.SetSkillIcon(item.Value);
            _skillIcons.Add(item.Key, skillIcon);
        }
        _skillIcon.transform.SetParent(this.transform);
        _skillIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tags fill the first row while the summed width of the tags placed so far stays below that
    /// row's width; from the first overflow on, every tag goes to the second row. Example: a
    /// 300-wide row and 80-wide tags give running widths 80, 160 and 240 in row one, and 320 onward
    /// in row two.
    /// </summary>
    private void SetHeroTag(HeroDetailVO vo)
    {
        var tags = vo.tags;
        GameObjectPool.ClearObject(_heroTagItem);
        float oneLine = _heroTagItems_0.GetComponent<RectTransform>().GetWidth();
        float tagWidth = _heroTagItem.GetComponent<RectTransform>().GetWidth();
        float count = 0;
        for (int i = 0; i < tags.Count; i++)
        {
            GameObject tag = GameObjectPool.GetObject(_heroTagItem).obj;
            tag.SetActive(true);
            Image image = tag.GetComponent<UIComponents>().images[0];
            UIUtils.SetSprite(image,tags[i].resource.icon);
            count += tagWidth;
            if (count < oneLine)
            {
                tag.transform.SetParent(_heroTagItems_0.transform, false);
            }
            else
            {
                tag.transform.SetParent(_heroTagItems_1.transform, false);
            }
            // Each tag gets its own TipsData captured by its own lambda, so each tooltip shows its
            // own tag.
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = tag;
            tipsData.direction = TipsDirection.VERTICAL;
            tipsData.data = tags[i];
            UIEventTrigger.Get(tag).onTips = (p) =>
            {
                APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
            };
        }
        _heroTagItem.transform.SetParent(this.transform);
        _heroTagItem.SetActive(false);
    }

    private void OnClickUpgrade(GameObject go)
    {
        // Does nothing while LadderUtils.PRETEST is set. Otherwise it opens the next-level screen
        // when the current level has a next one, and shows a prohibition toast for two seconds
        // when it does not.
        if (LadderUtils.PRETEST)
        {
            return;
        }
        var heroDetailVo = _heroDetailData;
        if (heroDetailVo.level.GetNext() != null)
        {
            ClearEffect();
            APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroNextLevelInformationModule_show", heroDetailVo.id);            
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("HERO_DETAIL_VIEW_002"), 2.0f, UITextStyleType.Prohibition);
        }
    }

    /// <summary>
    /// Runs when the view model reports an upgrade. It copies amount, requirement and level into
    /// _heroDetailData, updates the header and button, then schedules the visible steps on one
    /// DOTween sequence.
    /// </summary>
    private void UpgradeHeroCallBack(ActorMercenary am)
    {
        MercenaryLevel mercenaryLevel = am.GetLevel();
        // In the alternate form, the level is looked up by _mercenaryID, which then holds the
        // form's id, at the upgraded level number.
        if (heroForm)
        {
            mercenaryLevel = DataHelper.GetMercenaryLevel(_mercenaryID, am.level);
        }
        _heroDetailData.amount = am.amount;
        _heroDetailData.upgradeRequired = am.GetUpgradeRequired();
        _heroDetailData.level = mercenaryLevel;

        // The next level's attributes and new skills are read now and captured by the 1.5 second
        // callback. _attributes keeps the old values until RefreshAttribute compares and replaces
        // them.
        Dictionary<int, float> nextLevelAttributes = mercenaryLevel.GetAttributes();
        Dictionary<int, Skill> newskills = mercenaryLevel.GetNewSkills();
        string name = am.GetMercenary().name;
        if (heroForm)
        {
            name = DataHelper.GetMercenaryShapeshift(_mercenaryID).name;
        }
        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HERO_DETAIL_VIEW_017", am.level, name));

        RefreshUpdateButton(_heroDetailData);
        if (_heroDetailData.upgradeRequired!=null || !_heroDetailData.isCollected)
        {
            _titleText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_017", _heroDetailData.level.level, _heroDetailData.name);
            
        }
        else
        {          
            _titleText = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_021", _heroDetailData.level.level, _heroDetailData.name);
        }

        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, _titleText);

        // Both the Button components and their UIEventTrigger clicks stay off until the 2 second
        // callback. This prevents a second upgrade or hero switch while pending callbacks still
        // read _heroDetailData, _attrItems and _skillIcons.
        _upgradeButton.enabled = false;
        _leftButton.enabled = false;
        _rightButton.enabled = false;
        UIEventTrigger.Get(_upgradeButton).onClick = null;
        UIEventTrigger.Get(_leftButton).onClick = null;
        UIEventTrigger.Get(_rightButton).onClick = null;

        // Timeline: 0 s experience text and stars; 0.2 s progress effect; 0.4 s progress bar
        // redraw, upgrade effect, sound and cheer; 1.5 s attributes and skills; 2 s controls
        // restored. InsertCallback places each step at an absolute time, so chaining order does
        // not matter and the 0 second step can be inserted last.
        Sequence sequence = DOTween.Sequence();
        sequence.InsertCallback(0.2f, () =>
        {
            _progressBarEffectPos.gameObject.SetActive(true);
        })
        .InsertCallback(0.4f, () =>
        {
            SetProgressBar(_heroDetailData);
            _heroUpdateEffectPos.gameObject.SetActive(true);
            APIGame.audioManager.PlaySoundFx("level_up", "level_up");
        })
        .InsertCallback(0.4f, () =>
        {
            // With the counter at 0 and 1.3 seconds, RoleAnimationCallback counts ceiling(1.3 /
            // clip length) completions of the cheer. For a 0.5 second clip that is 3, so stand
            // follows the fourth completion.
            _loopAnimationPlayNum = 0;
            _loopAnimationTime = 1.3f;
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_CHEER);
        })
        .InsertCallback(1.5f, () =>
        {
            RefreshAttribute(nextLevelAttributes);
            RefreshSkills(newskills);
        })
        .InsertCallback(2, () =>
        {
            _upgradeButton.enabled = true;
            _leftButton.enabled = true;
            _rightButton.enabled = true;
            UIEventTrigger.Get(_upgradeButton).onClick = OnClickUpgrade;
            UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
            UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
        });

        sequence.InsertCallback(0.0f, () =>
        {
            ActorExpChange(am);
        });
    }

    private void RefreshSkills(Dictionary<int, Skill> skills)
    {
        // Skills already shown get an effect at 0.2 seconds and their new data at 0.3 seconds. A
        // skill not yet shown adds an icon: existing icons slide 55 units left over 0.2 seconds,
        // and the new icon is placed 55 units right of where the last one stood, shown, and scaled
        // in at 0.3 seconds.
        var sequence = DOTween.Sequence();
        foreach (var item in skills)
        {
            if (_skillIcons.ContainsKey(item.Key))
            {
                sequence.InsertCallback(0.2f, () =>
                {
                    ShowUIEffect("skill" + item.Key, "ui_hero_upgrade_skill", _skillIcons[item.Key].effectPos.transform, "ui_effect", null, "FontUI");
                }).InsertCallback(0.3f, () =>
                {
                    _skillIcons[item.Key].SetSkillIcon(item.Value);
                });
            }
            else
            {
                // This branch reads icons by keys 0 to Count-1 and adds the new icon under key
                // Count. It relies on _skillIcons being keyed by consecutive indices from 0.
                Vector3 lastRectTransformPos = _skillIcons[_skillIcons.Count - 1].GetComponent<RectTransform>().anchoredPosition;
                for (int i = 0; i < _skillIcons.Count; i++)
                {
                    Tweener tweener = _skillIcons[i].GetComponent<RectTransform>().DOAnchorPosX(_skillIcons[i].GetComponent<RectTransform>().anchoredPosition.x - 55, 0.2f);
                    sequence.Insert(0, tweener);
                }
                GameObject cachedItem = GameObjectPool.GetObject(_skillIcon.gameObject).obj;
                cachedItem.SetActive(true);
                SkillIcon skillIcon = cachedItem.GetComponent<SkillIcon>();
                skillIcon.InitComponent();
                skillIcon.SetSkillIcon(skills[item.Key]);
                _skillIcons.Add(_skillIcons.Count, skillIcon);
                skillIcon.gameObject.SetActive(false);
                // The skill graphic starts at scale zero and the icon stays inactive until its 0.2
                // second callback. At 0.3 seconds, DOScale with a duration of 0 snaps the graphic
                // to full size while Fade runs.
                skillIcon.skillObj.transform.localScale = Vector2.zero;
                skillIcon.transform.SetParent(_skillContent.transform, false);

                sequence.InsertCallback(0.2f, () =>
                {
                    Vector2 pos = new Vector2(lastRectTransformPos.x + 55, lastRectTransformPos.y);
                    skillIcon.GetComponent<RectTransform>().anchoredPosition = pos;
                    skillIcon.gameObject.SetActive(true);
                }).InsertCallback(0.2f, () =>
                {
                    ShowUIEffect("skill" + item.Key, "ui_hero_upgrade_skill", skillIcon.effectPos.transform, "ui_effect", null, "FontUI");
                })
                .InsertCallback(0.3f, () =>
                {
                    skillIcon.Fade(1, 1);
                    skillIcon.skillObj.GetComponent<RectTransform>().DOScale(1, 0);
                });
            }
        }
    }

    private void RefreshAttribute(Dictionary<int, float> nextAttribute)
    {
        // Each shown row whose value changes at the next level gets an effect at 0.2 seconds and
        // its new text at 0.3 seconds. Every displayed id must be a key of nextAttribute, or the
        // indexer throws.
        Sequence sequence = DOTween.Sequence();
        foreach (var item in _attrItems)
        {
            float num = _attributes[item.Key];
            float nextNum = nextAttribute[item.Key];
            if (nextNum != num)
            {
                sequence.InsertCallback(0.2f, () =>
                {
                    ShowUIEffect("attribute" + item.Key, "ui_hero_upgrade_attribute", _attrItems[item.Key].effectPos.transform, "ui_effect", null, "FontUI");
                }).InsertCallback(0.3f, () =>
                 {
                     item.Value.attributeNum.text = nextNum.ToString();                    
                 });
            }
        }
        // GetNewAttributes must run before _attributes is replaced, because it tests the old
        // values for zero.
        Dictionary<int, float> addAttributes = GetNewAttributes(nextAttribute);
        _attributes = nextAttribute;
        foreach (var item in addAttributes)
        {
            MercenaryAttribute mercenaryAttribute = DataHelper.GetMercenaryAttribute(item.Key);
            GameObject cachedItem = GameObjectPool.GetObject(_attrItem.gameObject).obj;
            AttributeItem attrItem = cachedItem.GetComponent<AttributeItem>();
            attrItem.InitComponent();
            attrItem.setAttribute(mercenaryAttribute, item.Value.ToString());
            attrItem.transform.SetParent(_attributeContent.transform, false);
            attrItem.attributeItemObj.transform.localScale = Vector2.zero;
            _attrItems.Add(item.Key, attrItem);
            // Convert.ToBoolean is true when the row count is odd. Each time a new row makes the
            // count odd, the cut line, skills title and skill row slide down 59 units. Example:
            // starting from 6 rows, the seventh shifts them and the eighth does not.
            if (Convert.ToBoolean(_attrItems.Count % 2))
            {
                sequence.Insert(0, _cutLine.GetComponent<RectTransform>().DOAnchorPosY(_cutLine.GetComponent<RectTransform>().anchoredPosition.y - 59, 0.2f));
                sequence.Insert(0, _skillsText.GetComponent<RectTransform>().DOAnchorPosY(_skillsText.GetComponent<RectTransform>().anchoredPosition.y - 59, 0.2f));
                sequence.Insert(0, _skillContent.GetComponent<RectTransform>().DOAnchorPosY(_skillContent.GetComponent<RectTransform>().anchoredPosition.y - 59, 0.2f));
            }

            // The new row stays inactive until 0.2 seconds. From 0.3 seconds its content scales
            // from zero to full over 0.5 seconds.
            sequence.InsertCallback(0.2f, () =>
            {
                attrItem.gameObject.SetActive(true);
            })
                .InsertCallback(0.2f, () =>
            {
                ShowUIEffect("attribute" + item.Key, "ui_hero_upgrade_attribute", attrItem.effectPos.transform, "ui_effect", null, "FontUI");
            }).InsertCallback(0.3f, () =>
            {
                attrItem.attributeItemObj.GetComponent<RectTransform>().DOScale(1, 0.5f);
            });
        }
    }

    private Dictionary<int, float> GetNewAttributes(Dictionary<int, float> nextAttribute)
    {
        // Returns ids that were zero, become non-zero and have no row yet. Ids 21 to 26 already
        // have rows at zero, so they are updated in place instead. Example: old {3: 0} and next
        // {3: 12} return {3: 12}. Every key of nextAttribute must exist in _attributes.
        Dictionary<int, float> addAttributes = new Dictionary<int, float>();
        foreach (var item in nextAttribute)
        {
            if (_attributes[item.Key] == 0 && item.Value != 0 && !_attrItems.ContainsKey(item.Key))
            {
                addAttributes.Add(item.Key, item.Value);
            }
        }
        return addAttributes;
    }

    //刷新升级武将按钮
    private void RefreshUpdateButton(HeroDetailVO vo)
    {
        // The button looks active when upgradeRequired exists and either enough copies are held or
        // guild points cover the shortfall. Otherwise it is greyed and its effect is hidden.
        if (vo.upgradeRequired!=null)
        {
            if (vo.amount < vo.upgradeRequired.consume)
            {
                // Shortfall cost is (consume - amount) times guildPointExchangeRate. With consume
                // 10, amount 6 and rate 50 the cost is 200, so fewer than 200 guild points greys
                // the button.
                int num = (vo.upgradeRequired.consume - vo.amount) * vo.upgradeRequired.guildPointExchangeRate;
                if (GameData.actor.guildPoints < num)
                {
                    UIUtils.GreyImage(_upgradeButton.GetComponent<Image>());
                    _buttonText.StyleType = UITextStyleType.Grey_87_Outline;
                    _buttonEffectPos.SetActive(false);
                }
                else
                {
                    UIUtils.UnGreyImage(_upgradeButton.GetComponent<Image>());
                    _buttonText.StyleType = UITextStyleType.White_191_Outline;
                    _buttonEffectPos.SetActive(true);
                }
            }
            else
            {
                UIUtils.UnGreyImage(_upgradeButton.GetComponent<Image>());
                _buttonText.StyleType = UITextStyleType.White_191_Outline;
                _buttonEffectPos.SetActive(true);
            }
        }
        else
        {
            UIUtils.GreyImage(_upgradeButton.GetComponent<Image>());
            _buttonText.StyleType = UITextStyleType.Grey_87_Outline;
            _buttonEffectPos.SetActive(false);
        }
        _upgradeButton.GetComponent<RectTransform>().localScale = Vector3.one;
        _upgradeButton.GetComponent<RectTransform>().localRotation = Quaternion.identity;
    }

    private void ClearEffect()
    {
        // Hides the two upgrade effect holders and destroys per-row and per-icon effects. Each is
        // found through a non-empty effect holder and named "attribute" or "skill" plus key, as
        // when it was created. Every hero switch calls this first, so effects do not carry over to
        // the next hero.
        _progressBarEffectPos.gameObject.SetActive(false);
        _heroUpdateEffectPos.gameObject.SetActive(false);
        foreach (var item in _attrItems)
        {
            if (item.Value.effectPos.transform.childCount != 0)
            {
                DestroyUIEffect("attribute" + item.Key);
            }
        }
        foreach (var item in _skillIcons)
        {
            if (item.Value.effectPos.transform.childCount != 0)
            {
                DestroyUIEffect("skill" + item.Key);
            }
        }
    }

    // 已废弃功能
    private void OnClickTaskButton(GameObject go)
    {
        Toast.Show(APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 2.0f, UITextStyleType.Prohibition);
    }

    // 已废弃功能
    private void OnClickExchange(GameObject go)
    {
        Toast.Show(APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 2.0f, UITextStyleType.Prohibition);
    }

    // 切换左边英雄
    private void OnClickLeftButton(GameObject obj)
    {
        LeftChangeHero();
    }

    // 切换右边英雄
    private void OnClickRightButton(GameObject obj)
    {
        RightChangeHero();
    }
    // 切换形态
    private void OnFormChangeClick(GameObject obj)
    {
        Mercenary mercenary = DataHelper.GetMercenary(_mercenaryID);
        if (mercenary == null)
        {
            mercenary = DataHelper.GetMercenaryShapeshift(_mercenaryID);
        }
        // A shapeshift value of 0 means there is no alternate form, so nothing changes.
        if (mercenary.shapeshift==0)
        {
            return;
        }
        ClearEffect();
        HeroDetailVO temHeroDetailData;
        // From the regular form, the regular entry's shapeshift field gives the alternate id. From
        // the alternate form, the shapeshift-table entry's shapeshift field gives the regular id
        // back. heroForm flips only after the new data is loaded, keeping it in step with
        // _mercenaryID.
        if (!heroForm)
        {
            temHeroDetailData = HeroDetailVO.GetHeroDetailWithShapeshift(DataHelper.GetMercenary(_mercenaryID).shapeshift);
        }
        else
        {
            temHeroDetailData = HeroDetailVO.GetHeroDetail(DataHelper.GetMercenaryShapeshift(_mercenaryID).shapeshift, 1);
        }
        _mercenaryID = temHeroDetailData.id;
        _heroDetailData = temHeroDetailData;
        heroForm = !heroForm;
        SetHeroInformation(_heroDetailData);
    }
    // 视频播放
    private void OnPlayClick(GameObject obj)
    {
        // A video for the current language takes priority over the "default" entry, and its url is
        // opened with Application.OpenURL. If neither exists, the click does nothing.
        MercenaryVideo temMercenaryVideo = null;
        if (DataHelper.GetMercenaryVideo(_mercenaryID, APIGame.languageManager.language)!=null)
        {
            temMercenaryVideo = DataHelper.GetMercenaryVideo(_mercenaryID, APIGame.languageManager.language);
        }
        else if(DataHelper.GetMercenaryVideo(_mercenaryID, "default") != null)
        {
            temMercenaryVideo = DataHelper.GetMercenaryVideo(_mercenaryID, "default");
        }

        if (temMercenaryVideo!=null)
        {
            Application.OpenURL(temMercenaryVideo.url);
        }
    }

    // 往左切换
    private void LeftChangeHero()
    {
        ClearEffect();
        // Leaving the alternate form maps _mercenaryID back to the regular id before the view
        // model is asked for a neighbour.
        if (heroForm)
        {
            heroForm = false;
            _mercenaryID = DataHelper.GetMercenaryShapeshift(_mercenaryID).shapeshift;
        }
        HeroDetailVO data;
        if (_heroDetailData.isCollected)
        {
            // Collected heroes step through the collected list. Getting the same id back means
            // there is no other hero, and the view stays as it is.
            int mercenaryId = _viewModel.GetCollectedPreviousMercenaryId(_mercenaryID);
            if (mercenaryId == _mercenaryID) return;
            data = HeroDetailVO.GetHeroDetail(mercenaryId, 1);
            _mercenaryID = mercenaryId;
        }
        else
        {
            //常规5星滚动条将会失效，因为未收集的5星英雄的list为0
            do
            {
                // Uncollected heroes keep stepping until one is not hidden and its minActorLevel
                // is within the player's level. The loop needs at least one such hero to stop.
                int mercenaryId = _viewModel.GetUncollectedPreviousMercenaryId(_mercenaryID);
                data = HeroDetailVO.GetHeroDetail(mercenaryId, 1);
                _mercenaryID = mercenaryId;
            } while (data.hidden != 0 || data.minActorLevel > GameData.actor.level);
        }

        _heroDetailData = data;
        SetHeroInformation(_heroDetailData);
    }
    // 往右切换
    private void RightChangeHero()
    {
        // Same steps as LeftChangeHero, using the view model's next-id queries instead of the
        // previous-id ones.
        ClearEffect();

        if (heroForm)
        {
            heroForm = false;
            _mercenaryID = DataHelper.GetMercenaryShapeshift(_mercenaryID).shapeshift;
        }

        HeroDetailVO data;
        if (_heroDetailData.isCollected)
        {
            int mercenaryId = _viewModel.GetCollectedNextMercenaryId(_mercenaryID);
            if (mercenaryId == _mercenaryID) return;
            data = HeroDetailVO.GetHeroDetail(mercenaryId, 1);
            _mercenaryID = mercenaryId;
        }
        else
        {
            //常规5星滚动条将会失效，因为未收集的5星英雄的list为0
            do
            {
                int mercenaryId = _viewModel.GetUncollectedNextMercenaryId(_mercenaryID);
                data = HeroDetailVO.GetHeroDetail(mercenaryId, 1);
                _mercenaryID = mercenaryId;
            } while (data.hidden != 0 || data.minActorLevel > GameData.actor.level);
        }

        _heroDetailData = data;
        SetHeroInformation(_heroDetailData);
    }

    private void OnClickPlusButton(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("HeroesModule","HeroProduction_show", _heroDetailData);
    }

    private void OnClickPromptButton(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroInformationModule_show", _heroDetailData);
    }

    private void RefreHeroDetail(int mercenaryId)
    {
        // Only the hero on screen is reloaded; other ids are ignored. Only the button and progress
        // bar are redrawn, not attributes, skills or the model.
        if (_mercenaryID == mercenaryId)
        {
            _heroDetailData = HeroDetailVO.GetHeroDetail(_mercenaryID, 1);
            RefreshUpdateButton(_heroDetailData);
            SetProgressBar(_heroDetailData);
        }
    }

    private void ActorExpChange(ActorMercenary am)
    {

        // Shows the experience gained at the current rarity level. At 0.5 seconds it asks
        // GameData.actor to play a GOLD_DROP of the star count from the star holder to the second
        // star target. At 0.8 seconds it sends the experience and star count as
        // HERO_DETAIL_ACTOR_EXP_CHANGE.
        var exp = am.GetCurrentRarityLevel().exp;
        _expText.text = APIGame.LOC_TEXT("EXP") + "+" + exp;
        double starNum = GetExpStarNum(exp);
        Sequence sequence = DOTween.Sequence();
        sequence.InsertCallback(0.5f, () =>
        {
            GameAward temp = new GameAward();
            temp.startTransform = _expStarEffectPos.transform.position;                //开始位置设置为显示英雄经验文本位置
            temp.endTransform = _expStarEffectSecondPos.transform.position;
            temp.targetNumber = (int)starNum;
            temp.targetType = 4;
            GameData.actor.Notify("GOLD_DROP", temp);

        });

        sequence.InsertCallback(0.8f, () =>
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.HERO_DETAIL_ACTOR_EXP_CHANGE, new object[] { exp, starNum });
        });

    }

    // 创建经验星星
    private void CreateExpStar(int count)
    {
        // Each star gets its own clone of the star holder, placed on the holder, and an effect key
        // ending in its index. The effect's load callback starts a flight toward a random point up
        // to 1.5 units left or right and 0.5 up or down of the holder.
        int headerLevel = APIGame.viewManager.GetView<HeaderView>().currentSortingOrder;
        for (int i = 0; i < count; i++)
        {
            GameObject effectObj;
            Vector2 randomPos = new Vector2(UnityEngine.Random.Range(0f, 3f), UnityEngine.Random.Range(0f, 1f));
            Vector3 effectpos = new Vector3(randomPos.x - 1.5f, randomPos.y - 0.5f, 0) + _expStarEffectPos.transform.position;
            GameObject effectObjParent = Instantiate(_expStarEffectPos, _expStarEffectPos.transform.parent, false);
            effectObjParent.transform.position = _expStarEffectPos.transform.position;
            if (!effectDic.ContainsKey("exp_star_effect" + i))
            {
                // index copies i so each callback names its own effect; the shared loop variable
                // would already hold the final count.
                int index = i;
                Action<Transform> action = (Transform _tf)=> {
                    effectObj = _tf.gameObject;
                    ExpStarAnimation("exp_star_effect" + index, effectObj, effectObjParent, effectpos);
                };
                ShowUIEffect("exp_star_effect" + i, "exp_star_effect", effectObjParent.transform,"ui_effect",action, "FontUI");
                effectObjParent.transform.tag = UNSORTING_ORDER_TAG;
            }
        }
    }

    // 经验星星动画
    private void ExpStarAnimation(string effectName, GameObject effectObj, GameObject effectObjParent, Vector3 position)
    {
        // One star's flight: a 0.3 second jump of height 1.3 toward firstPos, a snap onto it, a
        // 0.6-high hop over 0.3 seconds, a 0.2 second pause, then a 0.6 second Catmull-Rom path
        // through the first marker to the second, about 1.4 seconds in all. The effect and its
        // cloned holder are destroyed only while the effect is still registered.
        int headerLevel = APIGame.viewManager.GetView<HeaderView>().currentSortingOrder;
        Vector3 firstPos = position;
        Vector3 secondPos = _expStarEffectFirstPos.transform.position;
        Vector3 endPos = _expStarEffectSecondPos.transform.position;
        float duration = 0.3f;          //抛物线时间
        float intervalTime = 0.2f;      //从第一个点到第二个点的间隔时间
        float moveTime = 0.6f;          //移动到第三个点的时间

        Sequence sequence = DOTween.Sequence();
        sequence.Append(effectObj.transform.DOJump(firstPos, 1.3f, 0, duration, false).SetEase(Ease.Linear)).AppendCallback(() =>
        {
            effectObj.transform.position = firstPos;
            Sequence sequence2 = DOTween.Sequence();
            sequence2.Append(effectObj.transform.DOJump(firstPos, 0.6f, 0, 0.3f, false).SetEase(Ease.Linear));
            sequence2.AppendInterval(intervalTime);
            sequence2.Append(effectObj.transform.DOPath(new Vector3[] { secondPos, endPos }, moveTime, PathType.CatmullRom, PathMode.Full3D));
            sequence2.AppendCallback(() =>
            {
                if (effectDic.ContainsKey(effectName))
                {
                    DestroyUIEffect(effectName);
                    Destroy(effectObjParent.gameObject);
                }
            }
            );
        }
        );
    }

    private double GetExpStarNum(double exp)
    {
        // The star count grows with the number of digits: floor(log10(exp)) + 3. Examples: exp 250
        // gives floor(2.398) + 3 = 5, exp 9 gives 3, and exp 1000 gives 6. exp must be positive
        // for a finite result.
        double lg = Math.Log10(exp);
        double num = Math.Floor(lg) + 3;
        return num;
    }

    // 设置人物动画
    private void SetHeroAnimation(HeroDetailVO vo)
    {
        
        // The previous model is destroyed first, so only one model sits under _animationPos.
        if (_roleBase != null)
        {
            Destroy(_roleBase.gameObject);
        }
        //构造role脚本
        _roleObject = ReflectionHelper.CreateInstance<RoleObject>(vo.resource.script);
        GameObject rolePrefab = GameObjectFactory.Instance.GetGameObject("RoleBase", null);
        rolePrefab.transform.SetParent(_animationPos.transform, false);
        Component childComponent = rolePrefab.GetComponent<RoleBase>();
        if (childComponent == null)
        {
            childComponent = rolePrefab.AddComponent<RoleBase>();
        }
        _roleBase = (RoleBase)childComponent;
        _roleBase.ModelPos.localScale = Vector3.one * _roleObject.reScaleNa;
        _roleBase.ModelPos.localRotation = Quaternion.identity;


        //隐藏布娃娃
        _roleBase.canvas.gameObject.SetActive(false);
        // TT is the callback given to CreateRole; it reads the clip list from _roleBase.Model.
        // _clickNum is reset so click cycling starts at the first action for the new hero.
        _roleBase.CreateRole(vo.resource, TT);
        _clickNum = 0;

    }

    private void TT()
    {
        // Puts the new model at stand, buckets its clips and lists the non-empty buckets for click
        // cycling. It records their count for RandomChangeHeroAnimation and resets the last and
        // current names to stand.
        _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        _animationClips = GetAllRoleAnimation(_roleBase);
        _animationClipDic = DivideAnimationClips(_animationClips);
        _currentAnimationClipsName = GetCurrentHeroAnimation(_animationClipDic);
        _currentRoleAnimationNum = _currentAnimationClipsName.Count;
        _lastAnimationName = Constant.ROLE_ANIMATION_STAND;
        _currentAnimationName = Constant.ROLE_ANIMATION_STAND;
    }

    //获取该武将拥有的所有动作
    private List<AnimationClip> GetAllRoleAnimation(RoleBase rolebase)
    {
        ModelCollect modelCollect = rolebase.Model.GetComponent<ModelCollect>();
        // Copies the clips into a new list, so the lookups never touch the ModelCollect array. The
        // copy is kept in _animationClips for the Find calls in the play and callback methods.
        _animationClips = new List<AnimationClip>(modelCollect.animationClips);
        return _animationClips;
    }

    //根据人物身上拥有的动作的名字，将其放入Dic
    private Dictionary<string, List<AnimationClip>> DivideAnimationClips(List<AnimationClip> animationClips)
    {
        // Tests run in order, and a clip goes into only the first bucket it matches. The ATTACK_1
        // test comes before the exact attack names, and SKILL_1 and SKILL_2 come before the exact
        // skill names. Clips that match no test go into no bucket.
        int animationLength = animationClips.Count;
        //清空dic里面上一个武将攻击动画
        foreach (var kvp in _animationClipDic)
        {
            kvp.Value.Clear();
        }
        for (int i = 0; i < animationLength; i++)
        {
            string temName = animationClips[i].name;
            if (temName.Contains(Constant.ROLE_ANIMATION_ATTACK_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_ATTACK_1].Add(animationClips[i]);
            }
            else if (temName == Constant.ROLE_ANIMATION_ATTACK ||
                     temName == Constant.ROLE_ANIMATION_ATTACK_PREPARE ||
                     temName == Constant.ROLE_ANIMATION_ATTACK_START ||
                     temName == Constant.ROLE_ANIMATION_ATTACK_END ||
                     temName == Constant.ROLE_ANIMATION_ATTACK_OVER)
            {
                _animationClipDic[Constant.ROLE_ANIMATION_ATTACK].Add(animationClips[i]);
            }
            else if (temName.Contains(Constant.ROLE_ANIMATION_SKILL_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL_1].Add(animationClips[i]);
            }
            else if (temName.Contains(Constant.ROLE_ANIMATION_SKILL_2))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL_2].Add(animationClips[i]);
            }
            else if (temName == Constant.ROLE_ANIMATION_SKILL ||
                     temName == Constant.ROLE_ANIMATION_SKILL_START ||
                     temName == Constant.ROLE_ANIMATION_SKILL_LOOP ||
                     temName == Constant.ROLE_ANIMATION_SKILL_END ||
                     temName == Constant.ROLE_ANIMATION_SKILL_PREPARE ||
                     temName == Constant.ROLE_ANIMATION_SKILL_OVER)
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL].Add(animationClips[i]);
            }
            else if (temName.Contains(Constant.ROLE_ANIMATION_WALK))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_WALK].Add(animationClips[i]);
            }
            else if (temName.Contains(Constant.ROLE_ANIMATION_CHEER))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_CHEER].Add(animationClips[i]);
            }
            else if (temName.Contains(Constant.ROLE_ANIMATION_IDLE_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_IDLE_1].Add(animationClips[i]);
            }

        }
        // Returns the field itself, so the assignment in TT keeps the same dictionary.
        return _animationClipDic;
    }


    //判断当前双击面板武将所拥有的的动作,在界面点击改变的时候调用
    private List<string> GetCurrentHeroAnimation(Dictionary<string, List<AnimationClip>> animationClipsDic)
    {
        // Keeps the bucket names that have at least one clip, in the dictionary's enumeration
        // order. Example: a hero with only attack and walk clips yields two names.
        List<string> currentAnimationClipsName = new List<string>();
        foreach (var kvp in animationClipsDic)
        {
            if (kvp.Value.Count != 0)
            {
                currentAnimationClipsName.Add(kvp.Key);
            }
        }
        return currentAnimationClipsName;
    }

    //改变动作，在英雄召唤界面双击调用
    private void RandomChangeHeroAnimation(GameObject go)
    {
        // The name just played is removed before the draw, so it cannot be drawn twice in a row,
        // and the list is then restored to full length. Example: with [A, B, C] and B last, B is
        // removed, A is drawn, B is appended to give [A, C, B], and A becomes the last name.
        if (_lastAnimationName != Constant.ROLE_ANIMATION_STAND && _currentAnimationClipsName.Contains(_currentAnimationName))
        {
            _currentAnimationClipsName.Remove(_currentAnimationName);
        }
        var random = new System.Random();
        int index = random.Next(0, _currentAnimationClipsName.Count);
        string temAnimationName = _currentAnimationClipsName[index];
        _currentAnimationName = temAnimationName;
        PlayAnimation(temAnimationName);
        Log.Debug("last>>>>", _lastAnimationName, "current>>>", _currentAnimationName);
        if (_currentAnimationClipsName.Count != _currentRoleAnimationNum)
        {
            _currentAnimationClipsName.Add(_lastAnimationName);
        }
        _lastAnimationName = _currentAnimationName;
    }

    //改变动作，在英雄召唤界面点击调用，顺序播放動作
    private void LoopChangeHeroAnimation(GameObject go)
    {
        // Plays names in list order and wraps around to the first. Example with three names:
        // clicks play 0, 1 and 2; the fourth click finds _clickNum at 3, resets it to 0 and plays
        // the first again. The list must hold at least one name.
        int playNum = _currentAnimationClipsName.Count;
        string temAnimationName;
        if (_clickNum < playNum)
        {
            temAnimationName = _currentAnimationClipsName[_clickNum];
        }
        else
        {
            _clickNum = 0;
            temAnimationName = _currentAnimationClipsName[_clickNum];
        }
        PlayAnimation(temAnimationName);
        _clickNum++;
    }

    //播放动作方法
    private void PlayAnimation(string name)
    {
        // Sets _loopAnimationTime for looping actions: 2 seconds for cheer and walk, 1 second for
        // skill and attack, and 0 for idle, so idle returns to stand on its first completion.
        // Multi-stage actions start through their own methods, and SKILL_1 keeps the previous
        // time.
        if (name == Constant.ROLE_ANIMATION_CHEER)
        {
            _loopAnimationTime = 2;
            _roleBase.PlayAnimationByName(name);

        }
        else if (name == Constant.ROLE_ANIMATION_IDLE_1)
        {
            _loopAnimationTime = 0;
            _roleBase.PlayAnimationByName(name);
        }
        else if (name == Constant.ROLE_ANIMATION_WALK)
        {
            PlayWalkAnimation();
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL)
        {
            PlaySkillAnimtion();
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_1)
        {
            PlaySkill_1Animation();
        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK)
        {
            PlayAttackAnimation();
        }
        else
        {
            _roleBase.PlayAnimationByName(name);
        }

    }

    private void PlayWalkAnimation()
    {
        _loopAnimationTime = 2f;
        // A single walk clip plays directly. With more than one, walk types START_LOOP_END and
        // START_END begin at WALK_START and the rest at WALK_PREPARE; WalkAnimationCallBack
        // continues the chain from there.
        if (_animationClipDic[Constant.ROLE_ANIMATION_WALK].Count != 1)
        {
            if (_roleObject.walkType == Constant.ROLE_MOVE_START_LOOP_END||_roleObject.walkType == Constant.ROLE_MOVE_START_END)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_START);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_PREPARE);
            }
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
        }
    }
    private void PlaySkillAnimtion()
    {
        _loopAnimationTime = 1f;
        // With more than one skill clip, the chain starts at SKILL_PREPARE when the hero has that
        // clip and at SKILL_START otherwise. A single clip plays SKILL directly.
        if (_animationClipDic[Constant.ROLE_ANIMATION_SKILL].Count != 1)
        {
            AnimationClip temPrepareSkillAnimation = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_PREPARE);
            if (temPrepareSkillAnimation != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_PREPARE);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_START);
            }
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL);
        }
    }

    private void PlayAttackAnimation()
    {
        _loopAnimationTime = 1f;
        // Same choice as the skill starter, applied to the attack clips.
        if (_animationClipDic[Constant.ROLE_ANIMATION_ATTACK].Count != 1)
        {
            AnimationClip temPrepareAttackAnimation = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_ATTACK_PREPARE);
            if (temPrepareAttackAnimation != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_PREPARE);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_START);
            }
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK);
        }
    }

    private void PlaySkill_1Animation()
    {
        // Exactly one clip in the SKILL_1 bucket plays directly; otherwise the chain starts at
        // SKILL_1_START.
        if (_animationClipDic[Constant.ROLE_ANIMATION_SKILL_1].Count == 1)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1);
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_START);
        }
    }

    //动作播完后返回站立状态
    private void RoleAnimationCallback(object data)
    {
        
        // The event payload is an object[] holding the clip name and length. Without a payload,
        // the model simply goes back to stand.
        object[] objs = data as object[];
        if (objs == null)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            return;
        }
        string name = objs[0].ToString();
        float length = (float)objs[1];
        // Repeat count for looping stages is ceiling(_loopAnimationTime / length). Example: cheer
        // with 2 seconds over a 0.8 second clip gives ceiling(2.5) = 3. The counter climbs to 1, 2
        // and 3 on three completions, and the fourth completion sends stand.
        double oncePlayNum = Math.Ceiling(_loopAnimationTime/length);
        if (name == Constant.ROLE_ANIMATION_CHEER || name == Constant.ROLE_ANIMATION_IDLE_1)
        {
            if (_loopAnimationPlayNum >= oncePlayNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
                
            }
            else
            {
                _loopAnimationPlayNum++;
            }
            return;
        }

        // These three names end at stand after one play, before the per-chain handlers see them.
        if (name == Constant.ROLE_ANIMATION_ATTACK || name == Constant.ROLE_ANIMATION_ATTACK_1 || name == Constant.ROLE_ANIMATION_SKILL_2)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            return;
        }

        // The name goes to all four handlers, and each one reacts only to the names of its own
        // chain.
        WalkAnimationCallBack(name, oncePlayNum);

        AttackAnimationCallBack(name, oncePlayNum);

        SkillAnimationCallBack(name, oncePlayNum);

        Skill_1AnimationCallBack(name, oncePlayNum);
    }

    //行走动画回调
    private void WalkAnimationCallBack(string name,double playNum)
    {
        // Walk chain: PREPARE goes to START when the walk bucket has five clips, else to WALK.
        // START goes to LOOP for START_LOOP_END, else to WALK. LOOP goes to END. END goes to stand
        // for the two start-end walk types, else to OVER. OVER goes to stand.
        Log.Error(name);
        if (name == Constant.ROLE_ANIMATION_WALK_PREPARE)
        {
            if (_animationClipDic[Constant.ROLE_ANIMATION_WALK].Count == 5)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_START);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_WALK_START)
        {
            if (_roleObject.walkType == Constant.ROLE_MOVE_START_LOOP_END)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_LOOP);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_WALK_LOOP)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_END);
        }
        else if (name == Constant.ROLE_ANIMATION_WALK)
        {
            // After the counted WALK repeats, the exit depends first on the walk type, then on the
            // bucket size. Five clips end through WALK_END, three through WALK_OVER, and any other
            // count goes straight to stand.
            if (_loopAnimationPlayNum >= playNum)
            {

                _loopAnimationPlayNum = 0;
                if (_roleObject.walkType == Constant.ROLE_MOVE_START_LOOP_END|| _roleObject.walkType == Constant.ROLE_MOVE_START_END)
                {
                    _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_END);
                }
                else if (_animationClipDic[Constant.ROLE_ANIMATION_WALK].Count == 5)
                {
                    _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_END);
                }
                else if (_animationClipDic[Constant.ROLE_ANIMATION_WALK].Count == 3)
                {
                    _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_OVER);
                }
                else
                {
                    _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
                }
            }
            else
            {
                _loopAnimationPlayNum++;
            }
        }
        else if (name == Constant.ROLE_ANIMATION_WALK_END)
        {
            if (_roleObject.walkType == Constant.ROLE_MOVE_START_LOOP_END|| _roleObject.walkType == Constant.ROLE_MOVE_START_END)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_OVER);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_WALK_OVER)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }

    }

    //技能动画回调
    private void SkillAnimationCallBack(string name, double playNum)
    {
        // Skill chain: PREPARE goes to START. START goes to the first of LOOP, END or plain SKILL
        // that the hero has, else stand. LOOP repeats the counted times, then goes to END. END
        // goes to OVER if present, else stand. OVER goes to stand.
        if (name == Constant.ROLE_ANIMATION_SKILL)
        {
            _loopAnimationPlayNum = 0;                                          //防止播放动作时点击切换下一个时，其默认的_loopAnimationPlayNum不为0，导致下一个动画不循环
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_PREPARE)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_START);
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_START)
        {
            AnimationClip temLoopAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_LOOP);
            AnimationClip temEndAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_END);
            AnimationClip temAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL);
            if (temLoopAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_LOOP);
            }
            else if (temEndAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_END);
            }
            else if (temAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_LOOP)
        {
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_END);
            }else
            {
                _loopAnimationPlayNum++;
            }
          
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_END)
        {
            AnimationClip temOverAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_OVER);
            if (temOverAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_OVER);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_OVER)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
    }

    private void AttackAnimationCallBack(string name, double playNum)
    {
        // Attack chain: PREPARE goes to START. START goes to LOOP if the hero has it, else END.
        // LOOP repeats the counted times, then goes to END. END goes to OVER if present, else
        // stand. OVER goes to stand.
        if (name == Constant.ROLE_ANIMATION_ATTACK)
        {
            _loopAnimationPlayNum = 0;                                          //防止播放动作时点击切换下一个时，其默认的_loopAnimationPlayNum不为0，导致下一个动画不循环
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK_PREPARE)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_START);
        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK_START)
        {
            AnimationClip temLoopAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_ATTACK_LOOP);
            if (temLoopAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_LOOP);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_END);
            }

        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK_LOOP)
        {
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_END);
            }else
            {
                _loopAnimationPlayNum++;
            }
        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK_END)
        {
            AnimationClip temOverAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_ATTACK_OVER);
            if (temOverAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_ATTACK_OVER);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_ATTACK_OVER)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
    }


    /// <summary>
    /// SKILL_1 chain: START goes to SKILL_1_END whenever that clip exists, otherwise to plain
    /// SKILL_1, otherwise stand. LOOP repeats the counted times, then goes to END. END returns to
    /// stand.
    /// </summary>
    private void Skill_1AnimationCallBack(string name, double playNum)
    {
        //技能_1动画回调
        if (name == Constant.ROLE_ANIMATION_SKILL_1)
        {
            _loopAnimationPlayNum = 0;                                          //防止播放动作时点击切换下一个时，其默认的_loopAnimationPlayNum不为0，导致下一个动画不循环
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_1_START)
        {
            AnimationClip temLoopAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_1_LOOP);
            AnimationClip temEndAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_1_END);
            AnimationClip temAnimationClip = _animationClips.Find(clip => clip.name == Constant.ROLE_ANIMATION_SKILL_1);
            if (temLoopAnimationClip != null && temEndAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_END);
            }
            else if (temEndAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_END);
            }
            else if (temAnimationClip != null)
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1);
            }
            else
            {
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            }
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_1_LOOP)
        {
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_END);
            }else
            {
                _loopAnimationPlayNum++;
            }
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_1_END)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
    }
}
