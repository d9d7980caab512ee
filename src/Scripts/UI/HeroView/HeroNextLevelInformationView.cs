/*
 * Previews a hero's next level and runs the upgrade. RefreshData resolves the payload id to a
 * HeroDetailVO and caches the current level, the next level and the current attribute values.
 * OnEnter fills the level label, one AttributeItem per increased attribute, pooled NewSkillItem
 * rows for new skills and, when an upgrade requirement exists, the cost bar. OnExitComplete
 * returns pooled rows and destroys the extra attribute items, so the next entry starts again from
 * the single template. Calls must run in the order Init, RefreshData, OnEnter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroNextLevelInformationView :MiddleDialog
{
    public  const string         UI_RES_NAME      = "heroNextLevelInformationPanel";
    private Text                 _nextText;
    private Text                 _levelText;
    private Text                 _skillText;
	private Text                 _gainExpText;
    private IconText             _addExpText;
    private UIText               _upgradeText;
	private UIText               _goldText;
	private UIText 			     _guildPointText;
	private UIText               _upgradeCostText;
	private Image                _currencyImage;
	private Image                _guildPointImage;
    /// <summary>
    /// The template doubles as the first attribute row; OnEnter adds clones for further rows and
    /// OnExitComplete destroys them.
    /// </summary>
    private AttributeItem        _attributeItemTemplate;
    private List<AttributeItem>  _attributeItems;
    private Button               _close;
    private Button               _upgrade;
    private Button               _handbook;
	private Button			     _infoButton;
    private NewSkillItem         _newSkillItem;
    private int			         _currentMercenaryId;
    private HeroDetailVO         _heroData;
    private MercenaryLevel       _currentLevel;
    /// <summary>
    /// Maps attribute id to current value, keyed like the next level's added values that OnEnter
    /// iterates.
    /// </summary>
    private Dictionary<int, float>  _currentAttributes;
    private MercenaryLevel       _nextLevel;
    private HeroesViewModel      _viewModel;
    private GameObject           _newSkillContent;
    private ScrollRect           _scrollRect;

    public override void Init()
    {
        base.Init();

        InitComponent();

        _nextText.text      = APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_001");
        _skillText.text     = APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_002");
		_gainExpText.text   = APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_006");
		_upgradeText.text	= APIGame.LOC_TEXT("BUTTON_001");

        _viewModel = APIGame.viewModelManager.heroesViewModel;
    }

    private void InitComponent()
    {
        _nextText              = this.uiComponents.texts[0];
        _levelText             = this.uiComponents.texts[1];
        _skillText             = this.uiComponents.texts[2];
        _close                 = this.uiComponents.buttons[0];
        _upgrade               = this.uiComponents.buttons[1];
        _handbook              = this.uiComponents.buttons[2];
        // objs[0] serves both as the prototype that GameObjectPool copies and as the template
        // hidden after copying.
        _newSkillItem          = this.uiComponents.objs[0].AddComponent<NewSkillItem>();
        _upgradeText           = this.uiComponents.texts[3] as UIText;
        GameObject specialNode = this.uiComponents.objs[1];
        _attributeItemTemplate = specialNode.AddComponent<AttributeItem>();
        _attributeItemTemplate.InitComponent();
        _newSkillContent       = this.uiComponents.objs[2];
        _scrollRect            = this.uiComponents.scrollRects[0];
		_gainExpText           = this.uiComponents.texts[4];
		_addExpText            = this.uiComponents.texts[5] as IconText;
		_infoButton			   = this.uiComponents.buttons[3];
		_goldText			   = this.uiComponents.texts[6] as UIText;
		_guildPointText        = this.uiComponents.texts[7] as UIText;
		_upgradeCostText       = this.uiComponents.texts[8] as UIText;
		_upgradeCostText.text  = APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_009");
		_currencyImage         = this.uiComponents.images[0];
		_guildPointImage       = this.uiComponents.images[1];
    }

    public override void RefreshData(object obj)
    {
        base.RefreshData(obj);
		_currentMercenaryId         = Utils.CheckInt(obj.ToString());
		_heroData                   = HeroDetailVO.GetHeroDetail(_currentMercenaryId);
        _nextLevel                  = _heroData.level.GetNext();
        _currentLevel               = _heroData.level;
        _currentAttributes          = _heroData.level.GetAttributes();
    }

    public override void OnEnter()
    {
        base.OnEnter();
		if(_heroData.upgradeRequired != null)
		{
			RefreshBottom ();
			_addExpText.SetStyle (UITextStyleType.NextLevelInformationExp);
			// The three arguments fill the placeholders in order; for example, exp 120 gives the
			// exp icon followed by "+120".
			_addExpText.text = StringUtils.fmt("<img src=$<1> scale=1 /> $<2>$<3>","icon_exp","+",_heroData.upgradeRequired.exp);
		}
		_levelText.text          = StringUtils.fmt(APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_003"), _nextLevel.level);
        Dictionary<int, float> increaseAttribute = _nextLevel.GetAddedValues();
        _attributeItems            = new List<AttributeItem>();
        foreach (KeyValuePair<int, float> attribute in increaseAttribute)
        {
            // Only attributes that rise get a row; zero or negative increases are skipped.
            if(attribute.Value <= 0)
            {
                continue;
            }
            AttributeItem attributeItem = null;
            // The first kept attribute reuses the template. Later ones are clones placed under the
            // template's parent, with scale reset to one because SetParent keeps world scale.
            if (_attributeItems.Count == 0)
            {
                attributeItem = _attributeItemTemplate;
            }
            else
            {
                attributeItem = UnityEngine.Object.Instantiate(_attributeItemTemplate);
                attributeItem.InitComponent();
                attributeItem.transform.SetParent(_attributeItemTemplate.transform.parent);
                attributeItem.transform.localScale = Vector3.one;
            }
            MercenaryAttribute Mercenaryattribute = DataHelper.GetMercenaryAttribute(attribute.Key);
			string strAttribute;
			// A non-zero current value shows "current + increase" with the increase in green, for
			// example 100 and 15 give "100 + 15". A zero current value shows only the green
			// increase.
			if (_currentAttributes[attribute.Key] != 0) 
			   strAttribute             = String.Format("{0}<color=#3cff00FF> + {1}</color>", _currentAttributes[attribute.Key], attribute.Value);
			else 
			   strAttribute             = String.Format("<color=#3cff00FF>{0}</color>", attribute.Value);
			attributeItem.setAttribute(Mercenaryattribute, strAttribute);
            _attributeItems.Add(attributeItem);
        }
        Dictionary<int, Skill> skill = _nextLevel.GetNewSkills();
        // The whole new-skill section, the parent of its label, is hidden when the next level adds
        // no skills.
        if (Utils.IsEmpty(skill))
        {
			_skillText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
			_skillText.transform.parent.gameObject.SetActive(true);
            foreach (KeyValuePair<int, Skill> Skill in skill)
            {
                GameObject copy    = GameObjectPool.GetObject(_newSkillItem.gameObject).obj;
                NewSkillItem item  = copy.GetComponent<NewSkillItem>();
                // Passing false keeps the pooled copy's local layout rather than its world
                // position.
                item.transform.SetParent(_newSkillContent.transform, false);
                item.Initialize();
                item.SetNewSkillItem(Skill.Value);
            }
            // The prototype is hidden after the copies are taken so it doesn't show as an extra
            // row.
            _newSkillItem.gameObject.SetActive(false);
        }
    }

	public override void OnEnterComplete ()
	{
		base.OnEnterComplete ();
		_scrollRect.verticalNormalizedPosition = 1;
	}

    public override void AddListener()
    {
        UIEventTrigger.Get(_close).onClick      = Close;
        UIEventTrigger.Get(_handbook).onClick   = OnHandbookClick;
        var evt = UIEventTrigger.Get(_upgrade);
        evt.onClick        = OnClickUpgrade;
        // The upgrade button plays the cost sound on click.
        evt.onClickSound   = "common_cost";
		UIEventTrigger.Get(_infoButton).onClick = OnClickInfoButton;
    }

    public override void RemoveListener()
    {
        UIEventTrigger.Get(_close).onClick = null;
        UIEventTrigger.Get(_upgrade).onClick = null;
        UIEventTrigger.Get(_handbook).onClick = null;
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        GameObjectPool.ClearObject(_newSkillItem.gameObject);
        // Index 0 is the template itself, so only clones are destroyed and the list ends holding
        // one item.
        while (_attributeItems.Count > 1)
        {
            int lastIndex = _attributeItems.Count - 1;
            Destroy(_attributeItems[lastIndex].gameObject);
            _attributeItems.RemoveAt(lastIndex);
        }
    }

	/// <summary>
	/// Shows the gold price and marks it by affordability. If the owned cards cover the
	/// requirement, only gold is shown. Otherwise the guild-point cost is (consume - amount) *
	/// rate, for example (10 - 7) * 20 = 60, and the button is greyed only when guild points fall
	/// short of it.
	/// </summary>
	private void RefreshBottom()
	{
		Money addmoney             = _heroData.upgradeRequired.cost;
		_goldText.text             = addmoney.amount.ToString();
		UIUtils.SetSprite(_currencyImage,addmoney.currency.resource.tinyIcon);
		// The button and label are reset to the normal look first, because a previous entry may
		// have greyed them.
		UIUtils.UnGreyImage(_upgrade.GetComponent<Image>());
		_upgradeText.SetStyle(UITextStyleType.ButtonLarge);
		if (GameData.actor.CheckMoney (addmoney))
		{
			_goldText.StyleType    = UITextStyleType.BoldText;
		}
		else
		{
			_goldText.StyleType    = UITextStyleType.BoldText_01;
		}
		if (_heroData.amount >= _heroData.upgradeRequired.consume)
		{
			_goldText.gameObject.SetActive (true);
			_guildPointText.gameObject.SetActive (false);
			_infoButton.gameObject.SetActive (false);

		} 
		else 
		{
			_goldText.gameObject.SetActive (true);
			_guildPointText.gameObject.SetActive (true);
			_infoButton.gameObject.SetActive (true);
			int costGuildpoint         = (_heroData.upgradeRequired.consume - _heroData.amount) * _heroData.upgradeRequired.guildPointExchangeRate;
			_guildPointText.text       = costGuildpoint.ToString ();
			if (GameData.actor.guildPoints >= costGuildpoint) 
			{
				_guildPointText.StyleType    = UITextStyleType.BoldText;
			}
			else 
			{
				_guildPointText.StyleType    = UITextStyleType.BoldText_01;
				UIUtils.GreyImage(_upgrade.GetComponent<Image>());
				_upgradeText.StyleType       = UITextStyleType.ButtonLargeDisable;
			}

		}
	}

    /// <summary>
    /// The checks run in order and the first failure ends the click: pretest toast; shapeshift id
    /// resolved; owned mercenary required (silent return); CanUpgrade; level below the actor's
    /// ceiling; enough gold (the dialog closes and the gold tip opens). Only then is the upgrade
    /// run, after a confirmation when guild points must cover missing cards.
    /// </summary>
    private void OnClickUpgrade(GameObject go)
    {
		if (LadderUtils.PRETEST) {
			Toast.Show (APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_011"), 2f, UITextStyleType.WhiteText);
			return;
		}
        int mercenaryId            = _heroData.id;
		// When a shapeshift record exists, the owned mercenary is looked up by its shapeshift id
		// instead of the displayed hero's id.
		Mercenary mercenary        = DataHelper.GetMercenaryShapeshift(_heroData.id);
        if (mercenary != null)
        {
            mercenaryId            = mercenary.shapeshift;
        }
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(mercenaryId);
        if (actorMercenary == null)
        {
            return;
        }
        if(!actorMercenary.CanUpgrade())
        {
            Toast.Show(APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_004"), 2f, UITextStyleType.WhiteText);  
            return;
        }
        int mercenaryCeiling       = GameData.actor.actorLevel.maxMercenaryLevel;
        if (actorMercenary.level >= mercenaryCeiling)
        {
			Toast.Show(APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_010"), 2f, UITextStyleType.WhiteText);  
			return;
        }
		// Gold is checked against the owned mercenary's own requirement, not the cost cached in
		// _heroData.
		if (!GameData.actor.CheckMoney (actorMercenary.GetUpgradeRequired().cost)) 
		{
			Close();
			UIUtils.ShowGoldNotEnoughTipWindow ();
			return;
		}
		int costGuildpoint         = (_heroData.upgradeRequired.consume - _heroData.amount) * _heroData.upgradeRequired.guildPointExchangeRate;
		// With surplus cards the product is zero or negative, for example (10 - 12) * 20 = -40, so
		// the upgrade runs without a prompt.
		if (costGuildpoint > 0) 
		{
			UIUtils.ShowToDoWindow (APIGame.LOC_TEXT("HERO_NEXT_LEVEL_INFORMATION_012",costGuildpoint), UpgradeMercenary);
		} 
		else 
		{
			UpgradeMercenary ();
		}

    }

	private void UpgradeMercenary()
	{
		int mercenaryId            = _heroData.id;
		Mercenary mercenary        = DataHelper.GetMercenaryShapeshift(_heroData.id);
		if (mercenary != null)
		{
			mercenaryId            = mercenary.shapeshift;
		}
		// On success the module is told to hide this view, and the view stack is popped back to
		// HeroDetailView.
		_viewModel.UpgradeActorMercenary(mercenaryId, () => {
			APIGame.moduleManager.DispaterEventToModule ("HeroesModule", "HeroNextLevelInformationModule_hide", null);
			APIGame.viewManager.PopViewUntil<HeroDetailView>();
		});
	}

    private void OnHandbookClick(GameObject obj)
    {
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroLevelhandbookView_show", _currentMercenaryId);
    }

	private void OnClickInfoButton(GameObject go)
	{
		APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroLevelUpGuildPointView_show",_heroData);
	}
}

public class NewSkillItem : CustormComponent
{
    public SkillIcon    skillIcon;
    public Text         skillName;

    protected override void InitComponent()
    {
        skillIcon  = this.uiComponents.objs[0].AddComponent<SkillIcon>();
        skillName  = this.uiComponents.texts[0];
    }

    /// <summary>
    /// The skill icon is initialised again before each fill, then set from the skill, and the name
    /// is copied to the label.
    /// </summary>
    public void SetNewSkillItem(Skill skill)
    {
        skillIcon.InitComponent();
        skillIcon.SetSkillIcon(skill);
        skillName.text = skill.name;
    }
}
