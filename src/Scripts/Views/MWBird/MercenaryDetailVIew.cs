/*
 * Shows a mercenary's detail dialog. RefreshData resolves a HeroDetailVO through the mercenary
 * detail view model from an id, a hero card or combat role data, then redraws the name line,
 * header card, tag strip, attribute list and skill list from it. Init must run first, because it
 * caches the prefab's UI parts by index and the view model that RefreshData relies on. The three
 * list builders share one pattern: they reuse a container's existing children in order, clone a
 * template when more are needed, and deactivate any children left over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MercenaryDetailVIew : MiddleDialog
{
	public const string UI_RES_NAME = "MercenaryDetailPanel";

	private MercenaryDetailViewModel _viewModel;

	private CategoryCard _categoryCard;

	private Button _closeBtn;

	private ScrollRect _scrollRect;

	private GameObject _tagItem;

	private GameObject _tagsPanel;

	private GameObject _atributeItem;

	private GameObject _attibuteGroup;

	private GameObject _skillItem;

	private GameObject _skillGroup;

	private UIText _nameText;

	private UIText _attributesTitleText;

	private UIText _skillTitleText;

	private HeroDetailVO _heroDetailVo;

	public override void Init()
	{
		base.Init();
		InitCompnent();
		_viewModel = APIGame.viewModelManager.mercenaryDetailViewModel;
	}

	/// <summary>
	/// The array indexes follow the prefab's component order, so changing the prefab layout shifts
	/// every reference. AddComponent attaches a new CategoryCard on each call, so this belongs only
	/// in the one-time Init path.
	/// </summary>
	public void InitCompnent()
	{
		_closeBtn = uiComponents.buttons[0];
		_nameText = (uiComponents.texts[0] as UIText);
		_attributesTitleText = (uiComponents.texts[1] as UIText);
		_skillTitleText = (uiComponents.texts[2] as UIText);
		_tagItem = uiComponents.objs[9];
		_tagsPanel = uiComponents.objs[8];
		_atributeItem = uiComponents.objs[0];
		_attibuteGroup = uiComponents.objs[2];
		_skillItem = uiComponents.objs[1];
		_skillGroup = uiComponents.objs[3];
		_categoryCard = uiComponents.objs[7].AddComponent<CategoryCard>();
		_categoryCard.Initialize();
		_scrollRect = uiComponents.scrollRects[0];
	}

	public void InitStaticalLabel()
	{
		_attributesTitleText.text = APIGame.LOC_TEXT("MERCENARYDETAIL_TEXT_001");
		_skillTitleText.text = APIGame.LOC_TEXT("MERCENARYDETAIL_TEXT_002");
	}

	public void UpdateNameText()
	{
		// The parts are joined with single spaces: localised prefix, then the current level
		// number, then the hero's name.
		_nameText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + _heroDetailVo.level.level + " " + _heroDetailVo.name;
	}

	/// <summary>
	/// If data is none of the three handled types, _heroDetailVo keeps the previous call's value
	/// and the panels are redrawn from it. A null from the view model leaves every panel unchanged.
	/// </summary>
	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// Scrolls back to the top so a reused dialog does not open at the old scroll offset.
		_scrollRect.verticalNormalizedPosition = 1f;
		if (data is int)
		{
			int id = (int)data;
			_heroDetailVo = _viewModel.GetHeroGetailVo(id);
		}
		else if (data is HeroCardVO)
		{
			_heroDetailVo = _viewModel.GetHeroGetailVo((HeroCardVO)data);
		}
		else if (data is CombatRoleData)
		{
			_heroDetailVo = _viewModel.GetHeroGetailVo((CombatRoleData)data);
		}
		if (_heroDetailVo != null)
		{
			UpdateNameText();
			UpdateMercenaryHeaderCard();
			UpdateTagsPanel();
			UpdateAttributeList();
			UpdateSkillList();
		}
	}

	public void UpdateMercenaryHeaderCard()
	{
		_categoryCard.UpdatePrafab(_heroDetailVo);
	}

	/// <summary>
	/// Lays visible tags out left to right in rows, placing them by hand. Each tag is its text's
	/// preferred width plus 20, with 8 between tags. A wrap resets x to 0 and moves y down 48 (40
	/// row height plus 8 gap). Example with a 300-wide panel and tags 100, 120 and 90 wide: the
	/// first two land at x 0 and 108. For the third, 236 + 90 exceeds 300, so it goes to (0, -48).
	/// </summary>
	public void UpdateTagsPanel()
	{
		List<Tag> tags = _heroDetailVo.tags;
		int childCount = _tagsPanel.transform.childCount;
		float num = 0f;
		float num2 = 0f;
		float width = _tagsPanel.GetComponent<RectTransform>().rect.width;
		int num3 = 0;
		foreach (Tag item in tags)
		{
			if (item.visible)
			{
				GameObject gameObject = (num3 < childCount) ? _tagsPanel.transform.GetChild(num3).gameObject : UnityEngine.Object.Instantiate(_tagItem, _tagsPanel.transform, false).gameObject;
				gameObject.SetActive(value: true);
				UIText componentInChildren = gameObject.transform.GetComponentInChildren<UIText>();
				componentInChildren.text = item.name;
				RectTransform component = gameObject.GetComponent<RectTransform>();
				float num4 = componentInChildren.preferredWidth;
				num4 += 20f;
				component.GetComponentInChildren<UnityEngine.UI.Image>();
				if (num + num4 > width)
				{
					num = 0f;
					num2 = num2 - 40f - 8f;
				}
				gameObject.transform.localPosition = new UnityEngine.Vector3(num, num2, 0f);
				num = num + num4 + 8f;
				num3++;
			}
		}
		// Hides children beyond the visible tag count so the previous hero's extra tags do not
		// remain.
		while (num3 < childCount)
		{
			_tagsPanel.transform.GetChild(num3).gameObject.SetActive(value: false);
			num3++;
		}
	}

	public void UpdateAttributeList()
	{
		Dictionary<int, float> attributes = _heroDetailVo.level.GetAttributes();
		int childCount = _attibuteGroup.transform.childCount;
		int num = 0;
		foreach (KeyValuePair<int, float> item in attributes)
		{
			// Only non-zero values get a row; negative values are kept because the absolute value
			// is tested.
			if ((double)System.Math.Abs(item.Value) > 0.0)
			{
				GameObject gameObject = (num < childCount) ? _attibuteGroup.transform.GetChild(num).gameObject : UnityEngine.Object.Instantiate(_atributeItem, _attibuteGroup.transform, false).gameObject;
				gameObject.SetActive(value: true);
				// Reused or cloned rows may lack AttributeItem, so it is added on first use and
				// re-initialised every time.
				AttributeItem attributeItem = gameObject.GetComponent<AttributeItem>();
				if (attributeItem == null)
					attributeItem = gameObject.AddComponent<AttributeItem>();
				attributeItem.InitComponent();
				MercenaryAttribute mercenaryAttribute = DataHelper.GetMercenaryAttribute(item.Key);
				attributeItem.setAttribute(mercenaryAttribute, item.Value.ToString());
				num++;
			}
		}
		while (num < childCount)
		{
			_attibuteGroup.transform.GetChild(num).gameObject.SetActive(value: false);
			num++;
		}
	}

	public void UpdateSkillList()
	{
		Dictionary<int, Skill> skills = _heroDetailVo.level.skills;
		int childCount = _skillGroup.transform.childCount;
		int num = 0;
		foreach (KeyValuePair<int, Skill> item in skills)
		{
			GameObject gameObject = (num < childCount) ? _skillGroup.transform.GetChild(num).gameObject : UnityEngine.Object.Instantiate(_skillItem, _skillGroup.transform, false).gameObject;
			gameObject.SetActive(value: true);
			SkillIcon skillIcon = gameObject.GetComponent<SkillIcon>();
			if (skillIcon == null)
				skillIcon = gameObject.AddComponent<SkillIcon>();
			skillIcon.InitComponent();
			skillIcon.SetSkillIcon(item.Value);
			num++;
		}
		while (num < childCount)
		{
			_skillGroup.transform.GetChild(num).gameObject.SetActive(value: false);
			num++;
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		// The handler is assigned, not added, so repeated AddListener calls do not stack;
		// RemoveListener clears it.
		UIEventTrigger.Get(_closeBtn).onClick = Close;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
	}
}
