/*
 * Shows a detail panel for one combat role (an owned mercenary, a monster, a hero card or a unit
 * in battle) with rarity styling, HP/AP bars, attribute rows, skill icons, tags and a live model
 * rendered by a dedicated camera. Init binds widgets by index from the prefab's UIComponents
 * arrays and seeds the animation buckets. RefreshData turns the incoming data into a HeroDetailVO,
 * and AddEffectToView then runs SetHeroInformation, which fills every section in a fixed order.
 * Once the model has loaded, its clips are sorted into buckets; button clicks start a clip, and
 * the completion event advances multi-part clip chains until the role returns to the stand pose,
 * using a shared loop counter and loop-time budget.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every display path branches on the runtime type of the inherited data member, so RefreshData,
/// SetHeroInformation and UpdateHeroAttribute must agree on the same four shapes: an int id, a
/// HeroCardVO, a CombatRoleData, and the CombatRoleData/CombatEstimateResultRoleVO tuple.
/// </summary>
public class MercenaryInfoView : MiddleDialog
{
    /// <summary>
    /// Resource name of the panel prefab; every index used in InitComponent assumes that prefab's
    /// component order.
    /// </summary>
    public const string UI_RES_NAME = "MercenaryDetailPanel2";

    /// <summary>
    /// 关闭
    /// </summary>
    private UIButton _close;

    /// <summary>
    /// 右侧角色动画的相机
    /// </summary>
    private Camera _rtCamera;

    /// <summary>
    /// 角色动画出现的位置
    /// </summary>
    private GameObject _animationPos;

    /// <summary>
    /// 左侧的角色
    /// </summary>
    private GameObject _leftHero;

    /// <summary>
    /// 光效
    /// 暂时没用
    /// </summary>
    private GameObject _BGGlowEffectPos;

    /// <summary>
    /// 属性
    /// </summary>
    private GameObject _heroAttributes;

    /// <summary>
    /// 属性页面
    /// </summary>
    private GameObject _attributeContent;

    /// <summary>
    /// 属性文本
    /// </summary>
    private GameObject _attribute;

    /// <summary>
    /// 技能页面
    /// </summary>
    private GameObject _skillContent;

    /// <summary>
    /// 技能
    /// </summary>
    private GameObject _skillIconObj;

    /// <summary>
    /// 英雄标签
    /// </summary>
    private GameObject _heroTagItem;

    /// <summary>
    /// 两个地方放英雄标签
    /// </summary>
    private GameObject _heroTagItems_0, _heroTagItems_1;

    /// <summary>
    /// 稀有度 / 攻击类型
    /// </summary>
    private UIText _rarityText, _attackTypeText;

    /// <summary>
    /// 英雄名字
    /// </summary>
    private UIText _heroNameText;

    /// <summary>
    /// 技能列表
    /// </summary>
    private Dictionary<int, SkillIcon> _skillIcons;

    /// <summary>
    /// 属性文本列表
    /// </summary>
    private Dictionary<int, AttributeItem> _attrItems;

    /// <summary>
    /// 所有属性
    /// </summary>
    private Dictionary<int, float> _attributes;

    /// <summary>
    /// 攻击类型icon
    /// </summary>
    private Image _attackType;

    /// <summary>
    /// 将角色显示在右边的画布上
    /// </summary>
    private RoleBase _roleBase;

    /// <summary>
    /// Built by RefreshData and read by AddEffectToView. Nothing here clears it, so a refresh with
    /// data matching no branch keeps the previous role's details.
    /// </summary>
    private HeroDetailVO _heroDetailVo;

    /// <summary>
    /// Source of the conversions from ids, cards, monsters and combat data into a HeroDetailVO.
    /// </summary>
    private MercenaryDetailViewModel _viewModel;

    /// <summary>
    /// Template row for attribute text. It gets its AttributeItem in InitComponent and serves as
    /// the pool prototype in SetHeroAttribute, which then moves it under the dialog root and hides
    /// it.
    /// </summary>
    private AttributeItem _attrItem;

    /// <summary>
    /// Template skill icon, used the same way as the attribute template: prototype for pooled
    /// clones, then moved under the dialog root and hidden by SetHeroSkill.
    /// </summary>
    private SkillIcon _skillIcon;

    /// <summary>
    /// 改变角色动画按钮
    /// </summary>
    private Button _changeAnimation;

    /// <summary>
    /// 动画循环的时间
    /// </summary>
    private float _loopAnimationTime = 1.5f;

    /// <summary>
    /// 循环动画播放次数
    /// </summary>
    private int _loopAnimationPlayNum;

    /// <summary>
    /// 动画名字列表
    /// </summary>
    private Dictionary<string, List<AnimationClip>> _animationClipDic = new Dictionary<string, List<AnimationClip>>(8);

    /// <summary>
    /// 当前有几种动画
    /// </summary>
    private List<string> _currentAnimationClipsName;

    /// <summary>
    /// 上一次播放的动画名字
    /// </summary>
    private string _lastAnimationName = Constant.ROLE_ANIMATION_STAND;

    /// <summary>
    /// 当前播放的动画名字
    /// </summary>
    private string _currentAnimationName = Constant.ROLE_ANIMATION_STAND;

    /// <summary>
    /// Full clip list of the current model, copied from its ModelCollect by GetAllRoleAnimation and
    /// sorted into buckets by DivideAnimationClips.
    /// </summary>
    private List<AnimationClip> _animationClips;

    private bool _isFromFormation;

    #region 左侧角色英雄赋值

    /// <summary>
    /// Background sprite chosen from the rarity, then replaced by the boss sprite when the role is
    /// a boss.
    /// </summary>
    private Image _left_hero_bg;

    private Image _left_hp;

    private Image _left_mp;

    private Image _left_level_bg;

    /// <summary>
    /// 技能标题背景
    /// </summary>
    private Image _left_img_bg;

    /// <summary>
    /// Boss marker, hidden at the start of every SetHeroInformation call and shown only by the boss
    /// branches, so a normal role never inherits it from an earlier boss.
    /// </summary>
    private Image _left_img_boss;

    private UIText _left_hp_text;

    private UIText _left_mp_text;

    /// <summary>
    /// 技能文字
    /// </summary>
    private UIText _skillText;

    private UnityEngine.UI.Text _left_level_text;

    /// <summary>
    /// Reset to full at the start of each display; only the combat-data branches replace this with
    /// a real HP ratio.
    /// </summary>
    private UnityEngine.UI.Slider _left_hp_slider;

    /// <summary>
    /// Reset to empty and re-shown on each display, because the estimate branch can hide it when
    /// maxAp is zero.
    /// </summary>
    private UnityEngine.UI.Slider _left_mp_slider;

    /// <summary>
    /// buff
    /// </summary>
    private ScrollRect _leftBuffScrollRect;

    /// <summary>
    /// Buff entry prefab; SetHeroAllBuff only hides it, so the buff list stays empty.
    /// </summary>
    private GameObject _leftBuffPrefab;

    /// <summary>
    /// The scroll rect's content object, taken at init so buff entries would be parented inside the
    /// scrolling area.
    /// </summary>
    private GameObject _leftBuffContainer;

  #endregion

    /// <summary>
    /// 点击切换动画次数
    /// </summary>
    private int _clickNum;

    /// <summary>
    /// 当前画面Model动画的数量
    /// </summary>
    private int _currentRoleAnimationNum;

    /// <summary>
    /// Order matters: InitComponent must run before the culling mask is set because it assigns
    /// _rtCamera, and InitAnimationClips must run before any model loads because
    /// DivideAnimationClips indexes the eight keys it adds.
    /// </summary>
    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.mercenaryDetailViewModel;
        InitComponent();
        // Builds a layer bitmask from two layer indices; if Fight were layer 8 and FightEffect
        // layer 9, the mask would be 256 + 512 = 768, so the camera renders only the model and its
        // effects. A missing layer name gives -1, and 2^-1 = 0.5 truncates to 0, adding nothing.
        _rtCamera.cullingMask = (int)Mathf.Pow(2, LayerMask.NameToLayer("Fight")) + (int)Mathf.Pow(2, LayerMask.NameToLayer("FightEffect"));
        _skillIcons = new Dictionary<int, SkillIcon>();
        _attrItems = new Dictionary<int, AttributeItem>();
        InitAnimationClips();
    }


    private void InitComponent()
    {
        _rtCamera = uiComponents.objs[4].GetComponent<Camera>();
        // A square aspect keeps the model from stretching on its render target regardless of
        // screen shape.
        _rtCamera.aspect = 1f;
        _leftHero = uiComponents.objs[1];
        _animationPos = uiComponents.objs[3];
        _attackType = uiComponents.images[0];
        _heroNameText = uiComponents.texts[0] as UIText;
        _skillText = uiComponents.texts[1] as UIText;
        // The skill header text is localized once here and never changed per role.
        _skillText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_001");
        _close = uiComponents.buttons[7] as UIButton;

        // The left panel carries its own UIComponents, so indices from here on refer to that
        // panel's arrays, not the dialog's.
        UIComponents _leftHeroComponent = _leftHero.GetComponent<UIComponents>();
        _BGGlowEffectPos = _leftHeroComponent.objs[7];
        _rarityText = _leftHeroComponent.texts[0] as UIText;
        _attackTypeText = _leftHeroComponent.texts[1] as UIText;
        _heroTagItem = _leftHeroComponent.objs[3];
        _heroTagItems_0 = _leftHeroComponent.objs[1];
        _heroTagItems_1 = _leftHeroComponent.objs[2];
        _changeAnimation = _leftHeroComponent.buttons[0];

        _heroAttributes = uiComponents.objs[2];

        _left_hero_bg = _leftHeroComponent.images[3];
        _left_level_bg = _leftHeroComponent.images[0];
        _left_hp = _leftHeroComponent.images[1];
        _left_mp = _leftHeroComponent.images[2];
        _left_hp_text = _leftHeroComponent.texts[3] as UIText;
        _left_mp_text = _leftHeroComponent.texts[4] as UIText;
        _left_level_text = _leftHeroComponent.texts[5] as UnityEngine.UI.Text;
        _left_hp_slider = _leftHeroComponent.sliders[1] as UnityEngine.UI.Slider;
        _left_mp_slider = _leftHeroComponent.sliders[2] as UnityEngine.UI.Slider;
        _leftBuffPrefab = _leftHeroComponent.objs[11];
        _leftBuffScrollRect = _leftHeroComponent.scrollRects[0];
        _leftBuffContainer = _leftBuffScrollRect.content.gameObject;
        _left_img_bg = _leftHeroComponent.images[4];
        _left_img_boss = _leftHeroComponent.images[5];

        UIComponents _heroAttributesComponent = _heroAttributes.GetComponent<UIComponents>();
        _attributeContent = _heroAttributesComponent.objs[0];
        _attribute = _attributeContent.GetComponent<UIComponents>().objs[0];
        // Adding the component to the template before any pooling means every pooled clone already
        // carries an AttributeItem for GetComponent to find.
        _attrItem = _attribute.AddComponent<AttributeItem>();
        _skillContent = _heroAttributesComponent.objs[1];
        _skillIconObj = _skillContent.GetComponent<UIComponents>().objs[0];
        // Same template pattern for skill icons: the pool clones this object, so the SkillIcon
        // component must be in place first.
        _skillIcon = _skillIconObj.AddComponent<SkillIcon>();
    }

    /// <summary>
    /// Also used as the close button's click handler, so any extra teardown added here runs on
    /// button clicks as well.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {
        base.Close(closeBtnGo);
    }

    public override void AddListener()
    {
        base.AddListener();
        // The change-animation button steps through the available clips in order through
        // LoopChangeHeroAnimation.
        UIEventTrigger.Get(_changeAnimation).onClick = LoopChangeHeroAnimation;
        UIEventTrigger.Get(_close).onClick = Close;
        // The completion event drives every clip chain; RemoveListener must unregister this same
        // delegate, or callbacks would reach a closed panel's destroyed model.
        APIGame.eventManager.Register(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);
    }


    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_changeAnimation).onClick = null;
        UIEventTrigger.Get(_close).onClick = null;
        APIGame.eventManager.UnRegister(EventNotifyType.UI_HERO_DETAIL_ANIMATION_COMPLETE, RoleAnimationCallback);
    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();
        // Building the display needs a VO, so a panel shown before any recognized RefreshData
        // leaves every section as the prefab had it.
        if (_heroDetailVo != null)
        {
            SetHeroInformation(_heroDetailVo);
        }
    }
    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // An int id is checked against the mercenary table first, so an id present in both tables
        // is shown as a mercenary. An id found in neither leaves _heroDetailVo unchanged.
        if (data is int)
        {
            if (DataHelper.GetMercenary((int)data) != null)
            {
                _heroDetailVo = _viewModel.GetHeroGetailVo((int)data);
            }
            else if (DataHelper.GetMonster((int)data) != null)
            {
                _heroDetailVo = _viewModel.GetMonsterDetailVo(DataHelper.GetMonster((int)data));
            }
        }
        else if (data is HeroCardVO)
        {
            _heroDetailVo = _viewModel.GetHeroGetailVo(data as HeroCardVO);
        }
        else if (data is CombatRoleData)
        {
            _heroDetailVo = _viewModel.GetHeroGetailVo(data as CombatRoleData);
        }
        else if (data is Tuple<CombatRoleData, CombatEstimateResultRoleVO>)
        {
            Tuple<CombatRoleData, CombatEstimateResultRoleVO> roleData = data as Tuple<CombatRoleData, CombatEstimateResultRoleVO>;
            // Estimate details combine the predicted result (Second) with the battle role (First);
            // the same pair is unpacked again in SetHeroInformation and UpdateHeroAttribute.
            _heroDetailVo = _viewModel.GetEstimateDetailVO(roleData.Second, roleData.First);
        }


        if (_heroDetailVo != null)
        {
        }
    }

    /// <summary>
    /// Applies rarity styling first, then per-data-type overrides for the HP bar sprite, the bar
    /// values and boss styling, then fills the model, attributes, skills, tags and buffs. Boss
    /// styling runs after rarity styling so that it wins.
    /// </summary>
    private void SetHeroInformation(HeroDetailVO vo)
    {
        UIUtils.SetSprite(_attackType, vo.attackTypeImage);
        _left_img_boss.gameObject.SetActive(false);

        #region 设置颜色
        // Rarities 0 to 4 each have a text style and two sprites. Any other value keeps whatever
        // styles and sprites the previous role left.
        if (vo.rarity == 1)
        {
            _rarityText.StyleType = UITextStyleType.GreenBorderColor_18;
            _heroNameText.StyleType = UITextStyleType.Green_24;
            UIUtils.SetSprite(_left_hero_bg, "hero_bg_green");
            UIUtils.SetSprite(_left_img_bg, "buff_bg_green");
        }
        else if (vo.rarity == 2)
        {
            _rarityText.StyleType = UITextStyleType.BlueBorderColor_18;
            _heroNameText.StyleType = UITextStyleType.Blue_24;
            UIUtils.SetSprite(_left_hero_bg, "hero_bg_blue");
            UIUtils.SetSprite(_left_img_bg, "buff_bg_blue");
        }
        else if (vo.rarity == 3)
        {
            _rarityText.StyleType = UITextStyleType.PurpleBorderColor_18;
            _heroNameText.StyleType = UITextStyleType.Purple_24;
            UIUtils.SetSprite(_left_hero_bg, "hero_bg_purple");
            UIUtils.SetSprite(_left_img_bg, "buff_bg_purple");
        }
        else if (vo.rarity == 4)
        {
            _rarityText.StyleType = UITextStyleType.OrangeBorderColor_18;
            _heroNameText.StyleType = UITextStyleType.Orange_24;
            UIUtils.SetSprite(_left_hero_bg, "hero_bg_orange");
            UIUtils.SetSprite(_left_img_bg, "buff_bg_orange");
        }
        else if (vo.rarity == 0)
        {
            _rarityText.StyleType = UITextStyleType.White_16;
            _heroNameText.StyleType = UITextStyleType.White_24;
            UIUtils.SetSprite(_left_hero_bg, "hero_bg_small_monster");
            UIUtils.SetSprite(_left_img_bg, "buff_bg_small_monster");
        }

        _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_012") + ": " + vo.rarityText;
        _attackTypeText.text = vo.attackType;
        _heroNameText.text = vo.name;
        // Level, HP and AP first come from the level data; the combat branches below overwrite the
        // HP and AP text with live battle values.
        this._left_level_text.text = vo.level.level.ToString();
        this._left_hp_text.text = vo.level.hp.ToString();
        this._left_mp_text.text = vo.level.apInit.ToString();
        this._left_mp_text.gameObject.SetActive(true);

        // These widgets persist between roles, so both bars are reset before any branch sets real
        // ratios.
        this._left_hp_slider.value = 1f;
        this._left_mp_slider.value = 0f;
        this._left_mp_slider.gameObject.SetActive(true);

        // For an int id, the HP bar sprite depends on whether the actor owns that mercenary; a
        // monster id with no actor entry gets the other sprite.
        if (data is int)
        {
            int id = (int)data;
            ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(id);
            if (actorMercenary != null)
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_2");
            }
            else
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_4");
            }
            // A boss monster overrides the rarity styling above with the boss text styles, sprites
            // and marker.
            Monster monster = DataHelper.GetMonster(id);
            if (monster != null && monster.isBoss())
            {
                //军阶
                this._rarityText.StyleType = UITextStyleType.ReadBorderColor_26;
                //角色的名字
                this._heroNameText.StyleType = UITextStyleType.Read_28;
                //角色文本
                UIUtils.SetSprite(this._left_hero_bg, "hero_bg_boss");
                UIUtils.SetSprite(this._left_img_bg, "buff_bg_BOSS");
                this._left_img_boss.gameObject.SetActive(true);
            }
        }
        else if (data is HeroCardVO)
        {
            int id2 = (data as HeroCardVO).id;
            ActorMercenary actorMercenary2 = GameData.actor.GetActorMercenary(id2);
            if (actorMercenary2 != null)
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_2");
            }
            else
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_4");
            }
            Monster monster2 = DataHelper.GetMonster(id2);
            if (monster2 != null && monster2.isBoss())
            {
                //军阶
                this._rarityText.StyleType = UITextStyleType.ReadBorderColor_26;
                //角色的名字
                this._heroNameText.StyleType = UITextStyleType.Read_28;
                //角色文本
                UIUtils.SetSprite(this._left_hero_bg, "hero_bg_boss");
                UIUtils.SetSprite(this._left_img_bg, "buff_bg_BOSS");
                this._left_img_boss.gameObject.SetActive(true);
            }
        }
        else if(data is CombatRoleData)
        {
            CombatRoleData roleData = data as CombatRoleData;
            // Bars show live ratios, e.g. hp 300 of maxHp 400 gives 0.75. The AP bar uses ap over
            // maxAp the same way.
            this._left_hp_slider.value = (float)roleData.hp / (float)roleData.maxHp;
            this._left_mp_slider.value = (float)roleData.ap / (float)roleData.maxAp;

            // teamType 2 selects the sprite that non-owned roles get above; every other team gets
            // the owned-role sprite.
            if ((data as CombatRoleData).teamType == 2)
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_4");
            }
            else
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_2");
            }
            // Live battle values replace the level values set earlier, as bare numbers with no
            // maximum.
            this._left_hp_text.text = roleData.hp.ToString();
            this._left_mp_text.text = roleData.ap.ToString();

            if (roleData.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
            {
                //军阶
                this._rarityText.StyleType = UITextStyleType.ReadBorderColor_26;
                //角色的名字
                this._heroNameText.StyleType = UITextStyleType.Read_28;
                //角色文本
                UIUtils.SetSprite(this._left_hero_bg, "hero_bg_boss");
                UIUtils.SetSprite(this._left_img_bg, "buff_bg_BOSS");
                this._left_img_boss.gameObject.SetActive(true);
            }
        }else if(data is Tuple<CombatRoleData, CombatEstimateResultRoleVO>)
        {
            Tuple<CombatRoleData, CombatEstimateResultRoleVO> roleData = data as Tuple<CombatRoleData, CombatEstimateResultRoleVO>;
            CombatRoleData roleEnum = roleData.First;
            CombatEstimateResultRoleVO roleVO = roleData.Second;
            // The estimate shows value and maximum, e.g. hp 350 and maxHp 500 gives slider 0.7 and
            // text "350/500".
            this._left_hp_slider.value = (float)roleVO.hp / (float)roleVO.maxHp;
            this._left_hp_text.text = roleVO.hp + "/" + roleVO.maxHp;
            // A zero maxAp hides the AP bar instead of dividing by zero. The AP text then keeps
            // the level's apInit value written above.
            if (roleVO.maxAp == 0)
            {
                this._left_mp_slider.gameObject.SetActive(false);
            }
            else
            {
                this._left_mp_slider.value = (float)roleVO.ap / (float)roleVO.maxAp;
                this._left_mp_text.text = roleVO.ap + "/" + roleVO.maxAp;
            }
            if (roleEnum.teamType == 2)
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_4");
            }
            else
            {
                UIUtils.SetSprite(this._left_hp, "progress_2_2");
            }
            if (roleEnum.roleType == CombatConstant.COMBAT_ROLE_TYPE_BOSS)
            {
                //军阶
                this._rarityText.StyleType = UITextStyleType.ReadBorderColor_26;
                //角色的名字
                this._heroNameText.StyleType = UITextStyleType.Read_28;
                //角色文本
                UIUtils.SetSprite(this._left_hero_bg, "hero_bg_boss");
                UIUtils.SetSprite(this._left_img_bg, "buff_bg_BOSS");
                this._left_img_boss.gameObject.SetActive(true);
            }
        }
        #endregion


        // SetHeroAnimation comes first so the model starts loading early. SetHeroAttribute must
        // precede UpdateHeroAttribute, because the latter restyles the rows the former stores in
        // _attrItems.
        SetHeroAnimation(vo);

        SetHeroAttribute(vo);

        UpdateHeroAttribute();

        SetHeroSkill(vo);

        SetHeroTag(vo);

        SetHeroAllBuff();
    }

    /// <summary>
    /// 初始化装载我们将要循环使用的动画集合
    /// </summary>
    private void InitAnimationClips()
    {
        // These eight keys are the only buckets DivideAnimationClips writes to and indexes
        // directly; removing one makes its indexer throw KeyNotFoundException for a matching clip.
        _animationClipDic.Add(Constant.ROLE_ANIMATION_ATTACK, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_ATTACK_1, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL_1, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_SKILL_2, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_WALK, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_CHEER, new List<AnimationClip>());
        _animationClipDic.Add(Constant.ROLE_ANIMATION_IDLE_1, new List<AnimationClip>());
    }
    private void SetHeroAttribute(HeroDetailVO vo)
    {
        // Fresh attributes replace the previous role's map. Rows are rebuilt from scratch below.
        _attributes = vo.level.GetAttributes();

        List<int> keys = _attributes.Keys.ToList();
        // Ascending ids make the rows appear in attribute-id order regardless of the map's
        // enumeration order.
        keys.Sort(delegate (int x, int y) { return x.CompareTo(y); });
        // Clearing before refilling matters because Dictionary.Add throws on a key already present
        // from the previous role.
        _attrItems.Clear();
        // Recycling the previous role's rows before taking new ones from the pool lets old rows be
        // reused instead of piling up under the content.
        GameObjectPool.ClearObject(_attrItem.gameObject);
        for (int i = 0; i < keys.Count; i++)
        {
            int key = keys[i];
            float value = _attributes[key];
            // Zero values are skipped except ids 23 and 24, which always get a row; e.g. key 22
            // with value 0 gets no row, while key 23 with value 0 shows "0".
            if (value != 0 || key == 23 || key == 24)
            {
                MercenaryAttribute attr = DataHelper.GetMercenaryAttribute(key);
                GameObject obj = GameObjectPool.GetObject(_attrItem.gameObject).obj;
                obj.SetActive(true);
                AttributeItem attrItem = obj.GetComponent<AttributeItem>();
                attrItem.InitComponent();

                string attrValue = value.ToString();
                // Ids 28 to 30 go through a localized format with the value as its argument. Every
                // other id shows value.ToString(), so 12.5 shows as "12.5".
                if (key == 28 || key == 29 || key == 30)
                {
                    attrValue = APIGame.LOC_TEXT("COMBAT_PREDICT_003",value);
                }

                attrItem.setAttribute(attr, attrValue);
                attrItem.transform.SetParent(_attributeContent.transform, false);
                // Keyed by attribute id so UpdateHeroAttribute can find and restyle each row by
                // the same id.
                _attrItems.Add(key, attrItem);
            }
        }
        // 将_attribute 放进当前层级
        _attribute.transform.SetParent(this.transform);
        // Moving the template out of the content container keeps it from being laid out as a row,
        // and hiding it keeps it off screen.
        _attribute.SetActive(false);
    }

    /// <summary>
    /// Only the estimate tuple gets comparison colouring; for the other data shapes, rows keep the
    /// style AttributeItem gave them.
    /// </summary>
    private void UpdateHeroAttribute()
    {

        if (data is Tuple<CombatRoleData, CombatEstimateResultRoleVO>)
        {
            Tuple<CombatRoleData, CombatEstimateResultRoleVO> userData = data as Tuple<CombatRoleData, CombatEstimateResultRoleVO>;
            CombatEstimateResultRoleVO roleVO = userData.Second;

            foreach (KeyValuePair<int, AttributeItem> kvp in _attrItems)
            {
                // status is 1 when the predicted value beats its base, -1 when below, 0 when
                // equal. E.g. dmg 120 against dmgBase 100 gives 1 and the Green_22 style. Keys
                // with no branch stay at 0 and get White_22.
                int status = 0;
                if (kvp.Key == 27)
                {
                    // Row 27 is hidden for estimates, but it still falls through to
                    // SetAttributeNumStyle with status 0.
                    kvp.Value.gameObject.SetActive(false);
                }
                else if (kvp.Key == 22)
                {
                    if (roleVO.dmg > roleVO.dmgBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.dmg < roleVO.dmgBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 23)
                {
                    if (roleVO.defPhy > roleVO.defPhyBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.defPhy < roleVO.defPhyBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 24)
                {
                    if (roleVO.defMag > roleVO.defMagBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.defMag < roleVO.defMagBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 25)
                {
                    if (roleVO.speed > roleVO.speedBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.speed < roleVO.speedBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 26)
                {
                    if (roleVO.move > roleVO.moveBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.move < roleVO.moveBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 28)
                {
                    if (roleVO.crit > roleVO.critBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.crit < roleVO.critBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 29)
                {
                    if (roleVO.dodge > roleVO.dodgeBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.dodge < roleVO.dodgeBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 30)
                {
                    if (roleVO.hit > roleVO.hitBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.hit < roleVO.hitBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                else if (kvp.Key == 31)
                {
                    if (roleVO.pierceDef > roleVO.pierceDefBase)
                    {
                        status = 1;
                    }
                    else if (roleVO.pierceDef < roleVO.pierceDefBase)
                    {
                        status = -1;
                    }
                    else
                        status = 0;
                }
                SetAttributeNumStyle(kvp.Value, status);
            }
        }
    }

    //弄成函数避免后续可能会修改
    private void SetAttributeNumStyle(AttributeItem attrItem, int status)
    {
        // Maps status to a style: 0 to White_22, -1 to ReadBorderColor_26, 1 to Green_22. Any
        // other status leaves the row's style unchanged.
        UITextStyleType cur = UITextStyleType.White_22;
        UITextStyleType sub = UITextStyleType.ReadBorderColor_26;
        UITextStyleType add = UITextStyleType.Green_22;
        if (status == 0)
        {
            attrItem.SetAttributeNumStyle(cur);
        }
        else if (status == -1)
        {
            attrItem.SetAttributeNumStyle(sub);
        }
        else if (status == 1)
        {
            attrItem.SetAttributeNumStyle(add);
        }
    }

    private void SetHeroSkill(HeroDetailVO vo)
    {
        // Cleared first for the same duplicate-key reason as the attribute rows.
        _skillIcons.Clear();
        Dictionary<int, Skill> skills = vo.level.skills;
        GameObjectPool.ClearObject(_skillIcon.gameObject);
        // One icon per skill, in the skill map's enumeration order, keyed by that map's key.
        foreach (KeyValuePair<int, Skill> kvp in skills)
        {
            GameObject obj = GameObjectPool.GetObject(_skillIcon.gameObject).obj;
            obj.SetActive(true);
            SkillIcon skillIcon = obj.GetComponent<SkillIcon>();
            skillIcon.InitComponent();
            // Passing false keeps the clone's local layout values, so it sits inside the skill
            // list as the template was laid out.
            skillIcon.transform.SetParent(_skillContent.transform, false);
            skillIcon.SetSkillIcon(kvp.Value);
            _skillIcons.Add(kvp.Key, skillIcon);
        }
        // 将_skillIcon 放进当前层级
        _skillIcon.transform.SetParent(this.transform);
        // Like the attribute template, this is moved out of the list and hidden so it is not shown
        // as a skill.
        _skillIcon.gameObject.SetActive(false);
    }

    private void SetHeroTag(HeroDetailVO vo)
    {
        List<Tag> tags = vo.tags;
        GameObjectPool.ClearObject(_heroTagItem);
        // Tags fill two rows: a tag goes in the first row while the running width, each tag's
        // width plus 29 spacing, stays under 400. With 100-wide tags, the totals 129, 258 and 387
        // stay in row 0, and 516 moves the fourth tag to row 1.
        float length = 400f;
        float itemsWidth = 0f;
        for (int i = 0; i < tags.Count; i++)
        {
            // A hidden tag adds no width, so it never pushes later tags into the second row.
            if (!tags[i].visible)
            {
                continue;
            }
            GameObject obj = GameObjectPool.GetObject(_heroTagItem).obj;
            obj.SetActive(true);
            Image tagImage = obj.GetComponent<UIComponents>().images[0];
            UIUtils.SetSprite(tagImage, tags[i].resource.icon);
            float item_width = obj.GetComponent<RectTransform>().rect.width + 29;
            itemsWidth += item_width;
            // The running total only grows, so once one tag reaches 400, it and every later tag go
            // to the second row.
            if (itemsWidth < length)
            {
                obj.transform.SetParent(_heroTagItems_0.transform, false);
            }
            else
            {
                obj.transform.SetParent(_heroTagItems_1.transform, false);
            }
            // A new TipsData per tag gives each click lambda its own object, so each tip shows its
            // own tag rather than the last one.
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = obj;
            tipsData.direction = TipsDirection.VERTICAL;
            tipsData.data = tags[i];
            UIEventTrigger.Get(obj).onTips = (go) => APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        }
        // 将_heroTagItem 放进当前层级
        _heroTagItem.transform.SetParent(this.transform);
        _heroTagItem.SetActive(false);
        // The second row is shown only when some tag overflowed; the first row's visibility is
        // left as it is.
        _heroTagItems_1.gameObject.SetActive(itemsWidth >= length);
    }

    private void SetHeroAllBuff()
    {
        this._leftBuffPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// The previous model is destroyed before a new one is created, so only one role sits at
    /// _animationPos at a time.
    /// </summary>
    private void SetHeroAnimation(HeroDetailVO vo)
    {
        if (_roleBase != null)
        {
            GameObject.Destroy(_roleBase.gameObject);
        }
        GameObject role = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase");
        role.transform.SetParent(_animationPos.transform, false);
        Component rolebase = role.GetComponent<RoleBase>();
        if (rolebase == null)
        {
            rolebase = role.AddComponent<RoleBase>();
        }
        _roleBase = (RoleBase)rolebase;
        // Scale, rotation and the RoleBase's own canvas are reset because the factory object may
        // arrive with other settings.
        _roleBase.ModelPos.localScale = Vector3.one;
        _roleBase.ModelPos.localRotation = Quaternion.identity;
        _roleBase.canvas.gameObject.SetActive(false);
        // Runs once CreateRole reports the model is ready. It starts the stand pose, rebuilds the
        // clip buckets and the list of available bucket names, and resets the last and current
        // names so the random picker starts fresh.
        Action loadedFun = () =>
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            _animationClips = GetAllRoleAnimation(_roleBase);

            _animationClipDic = DivideAnimationClips(_animationClips);

            _currentAnimationClipsName = GetCurrentHeroAnimation(_animationClipDic);

            // The full count lets RandomChangeHeroAnimation tell when it has taken a name out of
            // the list and must put one back.
            _currentRoleAnimationNum = _currentAnimationClipsName.Count;

            _lastAnimationName = Constant.ROLE_ANIMATION_STAND;

            _currentAnimationName = Constant.ROLE_ANIMATION_STAND;
        };
        _roleBase.CreateRole(vo.resource, loadedFun);
    }

    private List<AnimationClip> GetAllRoleAnimation(RoleBase rolebase)
    {
        ModelCollect modelCollect = rolebase.Model.GetComponent<ModelCollect>();
        // Copying into a new list keeps later clears and edits from touching the model's own clip
        // collection. The copy is stored in the field as well as returned.
        _animationClips = new List<AnimationClip>(modelCollect.animationClips);
        return _animationClips;
    }

    private Dictionary<string, List<AnimationClip>> DivideAnimationClips(List<AnimationClip> animationClips)
    {
        // The argument is read, but the buckets written are always the _animationClipDic field,
        // and the same instance is returned.
        int animationClipNum = animationClips.Count;

        foreach (KeyValuePair<string, List<AnimationClip>> animationDic in _animationClipDic)
        {
            // The buckets are reused across models, so they are emptied before sorting the new
            // model's clips.
            animationDic.Value.Clear();
        }
        for (int i = 0; i < animationClipNum; i++)
        {
            var aniName = animationClips[i].name;
      
            // The first matching branch wins, so ATTACK_1 is tested before ATTACK. The ATTACK
            // branch requires Contains plus equal length, which amounts to an exact name match.
            if (aniName.Contains(Constant.ROLE_ANIMATION_ATTACK_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_ATTACK_1].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_ATTACK) && aniName.Length == Constant.ROLE_ANIMATION_ATTACK.Length)
            {
                _animationClipDic[Constant.ROLE_ANIMATION_ATTACK].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_SKILL_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL_1].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_SKILL_2))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL_2].Add(animationClips[i]);
            }
            else if (aniName == Constant.ROLE_ANIMATION_SKILL || aniName == Constant.ROLE_ANIMATION_SKILL_START || aniName == Constant.ROLE_ANIMATION_SKILL_LOOP || aniName == Constant.ROLE_ANIMATION_SKILL_END)
            {
                _animationClipDic[Constant.ROLE_ANIMATION_SKILL].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_WALK))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_WALK].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_CHEER))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_CHEER].Add(animationClips[i]);
            }
            else if (aniName.Contains(Constant.ROLE_ANIMATION_IDLE_1))
            {
                _animationClipDic[Constant.ROLE_ANIMATION_IDLE_1].Add(animationClips[i]);
            }
        }

        return _animationClipDic;
    }


    /// <summary>
    /// 得到角色拥有的动画
    /// </summary>
    /// <param name="animaitonClipsDic"></param>
    /// <returns></returns>
    private List<string> GetCurrentHeroAnimation(Dictionary<string, List<AnimationClip>> animaitonClipsDic)
    {
        // Only non-empty buckets count as available animations. The dictionary's enumeration order
        // decides the order LoopChangeHeroAnimation steps through.
        List<string> keyList = new List<string>();

        foreach (KeyValuePair<string, List<AnimationClip>> keyValue in animaitonClipsDic)
        {
            if (keyValue.Value.Count != 0)
            {
                keyList.Add(keyValue.Key);
            }
        }

        return keyList;
    }

    /// <summary>
    /// Avoids repeating the current clip. With [A,B,C] and last=stand, nothing is removed; say B
    /// plays and the count stays 3. On the next call B is removed, leaving [A,C]; say A plays, then
    /// the count 2 differs from 3, so B is appended, giving [A,C,B], and last becomes A.
    /// </summary>
    private void RandomChangeHeroAnimation(GameObject go)
    {
        if (_lastAnimationName != Constant.ROLE_ANIMATION_STAND && _currentAnimationClipsName.Contains(_currentAnimationName))
        {
            _currentAnimationClipsName.Remove(_currentAnimationName);
        }

        // A new Random on each call is seeded from the clock, so calls in very quick succession
        // can draw the same number.
        System.Random rd = new System.Random();

        int randomNum = rd.Next(0, _currentAnimationClipsName.Count);

        var randomClipName = _currentAnimationClipsName[randomNum];

        _currentAnimationName = randomClipName;

        PlayAnimation(randomClipName);

        Log.Debug("last>>>>", _lastAnimationName, "current>>>", _currentAnimationName);

        if (_currentAnimationClipsName.Count != _currentRoleAnimationNum)
        {
            _currentAnimationClipsName.Add(_lastAnimationName);
        }

        _lastAnimationName = _currentAnimationName;
    }

    /// <summary>
    /// Steps through the available names and wraps: with 3 names, clicks play indices 0, 1, 2, 0.
    /// The click count is not reset when the role changes, but a count at or past the new list's
    /// length wraps to 0 on the next click.
    /// </summary>
    private void LoopChangeHeroAnimation(GameObject go)
    {
        int animaitonNum = _currentAnimationClipsName.Count;

        string clipName = string.Empty;

        if (_clickNum < animaitonNum)
        {
            clipName = _currentAnimationClipsName[_clickNum];
        }
        else
        {
            _clickNum = 0;
            clipName = _currentAnimationClipsName[_clickNum];
        }
        PlayAnimation(clipName);
        _clickNum++;
    }



    /// <summary>
    /// Sets the loop-time budget that RoleAnimationCallback divides by the clip duration: cheer 2,
    /// idle_1 0, walk 2, skill 1. Attack, attack_1, skill_1 and skill_2 keep whatever budget was
    /// set last.
    /// </summary>
    private void PlayAnimation(string name)
    {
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
        else
        {
            _roleBase.PlayAnimationByName(name);
        }
    }

    /// <summary>
    /// A walk bucket with more than one clip starts the prepare part of a chain; a single walk clip
    /// plays directly.
    /// </summary>
    private void PlayWalkAnimation()
    {
        _loopAnimationTime = 2;

        int walkAnimationNum = _animationClipDic[Constant.ROLE_ANIMATION_WALK].Count;

        if (walkAnimationNum != 1)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_PREPARE);
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
        }
    }

    private void PlaySkillAnimtion()
    {
        _loopAnimationTime = 1;

        // Four clips in the base skill bucket means a start/loop/end chain; a single clip plays on
        // its own and returns to stand in SkillAnimationCallBack.
        int skillAnimationNum = _animationClipDic[Constant.ROLE_ANIMATION_SKILL].Count;
        if (skillAnimationNum != 1)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_START);
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL);
        }
    }

    private void PlaySkill_1Animation()
    {
        // This path does not set _loopAnimationTime, so the skill_1 loop length comes from the
        // budget left by the previous PlayAnimation call.
        int skillAnimationNum = _animationClipDic[Constant.ROLE_ANIMATION_SKILL_1].Count;
        if (skillAnimationNum != 1)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_START);
        }
        else
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1);
        }
    }




    private void RoleAnimationCallback(object data)
    {
        // The event payload is expected as {clip name, duration}; any other payload just sends the
        // role back to stand.
        object[] strAndFloat = data as object[];
        if(strAndFloat == null)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            return;
        }
        string clipName = strAndFloat[0].ToString();
        // This unboxes, so the second element must be a boxed float; a boxed double or int would
        // throw InvalidCastException.
        float duration = (float)strAndFloat[1];
        // Number of loops that fill the budget, e.g. a budget of 2 with a 0.8 clip gives ceil(2.5)
        // = 3.
        double playNum = Math.Ceiling(_loopAnimationTime / duration);

        if (clipName == Constant.ROLE_ANIMATION_CHEER || clipName == Constant.ROLE_ANIMATION_IDLE_1)
        {
            // The shared counter rises once per completion, so with playNum 3 the stand pose is
            // requested on the fourth completion. Idle_1's budget of 0 gives playNum 0, so it
            // returns to stand on its first completion.
            if (_loopAnimationPlayNum >= playNum)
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
        else if (clipName == Constant.ROLE_ANIMATION_ATTACK || clipName == Constant.ROLE_ANIMATION_ATTACK_1 || clipName == Constant.ROLE_ANIMATION_SKILL_2)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
            return;
        }
        // All three handlers see every remaining clip name, and each reacts only to the names of
        // its own chain.
        WalkAnimationCallBack(clipName, playNum);
        SkillAnimationCallBack(clipName, playNum);
        Skill_1AnimationCallBack(clipName, playNum);
    }

    /// <summary>
    /// With 5 walk clips the chain is prepare, start, walk looped, end, over, stand. With 3 it is
    /// prepare, walk looped, over, stand. A single clip loops walk and then returns to stand, and
    /// any other count goes prepare, walk looped, stand.
    /// </summary>
    private void WalkAnimationCallBack(string name, double playNum)
    {
        if (name == Constant.ROLE_ANIMATION_WALK_PREPARE)
        {
            int walkAnimationNum = _animationClipDic[Constant.ROLE_ANIMATION_WALK].Count;

            if (walkAnimationNum == 5)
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
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK);
        }
        else if (name == Constant.ROLE_ANIMATION_WALK)
        {
            // Shares the counter with the other loops; resetting it here leaves the next chain
            // starting from zero.
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;

                int walkAnimationNum = _animationClipDic[Constant.ROLE_ANIMATION_WALK].Count;

                if (walkAnimationNum == 5)
                {
                    _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_END);
                }
                else if (walkAnimationNum == 3)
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
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_WALK_OVER);
        }
        else if (name == Constant.ROLE_ANIMATION_WALK_OVER)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }
    }

    /// <summary>
    /// A single skill clip resets the counter and returns to stand. A chained skill goes start,
    /// loop repeated playNum times, end, stand.
    /// </summary>
    private void SkillAnimationCallBack(string name, double playNum)
    {
        if (name == Constant.ROLE_ANIMATION_SKILL)
        {
            _loopAnimationPlayNum = 0;
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }

        if (name == Constant.ROLE_ANIMATION_SKILL_START)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_LOOP);
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_LOOP)
        {
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_END);
            }
            else
            {
                _loopAnimationPlayNum++;
            }
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_END)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }

    }

    /// <summary>
    /// Same chain shape as the base skill, using the skill_1 start, loop and end clips.
    /// </summary>
    private void Skill_1AnimationCallBack(string name, double playNum)
    {
        if (name == Constant.ROLE_ANIMATION_SKILL_1)
        {
            _loopAnimationPlayNum = 0;
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);
        }

        if (name == Constant.ROLE_ANIMATION_SKILL_1_START)
        {
            _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_LOOP);
        }
        else if (name == Constant.ROLE_ANIMATION_SKILL_1_LOOP)
        {
            if (_loopAnimationPlayNum >= playNum)
            {
                _loopAnimationPlayNum = 0;
                _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_SKILL_1_END);
            }
            else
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
