/*
 * Lists every level of one mercenary that grants a special upgrade, one section per level.
 * RefreshData turns the payload's string form into an id, loads that mercenary's levels and sorts
 * them ascending. OnEnterComplete clears the content area and, for each level with a non-empty
 * specialUpgrade JSON, clones the section template, titles it with the level and adds entries. A
 * "skills" key yields skill entries; every other key is an attribute id with a string value. Init
 * must run first, because it detaches and hides both templates and attaches hover tips to the two
 * base-attribute labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;

public class HeroLevelhandbookView : MiddleDialog
{
	public  const string    UI_RES_NAME       = "HeroLevelhandbookPanel";
	private int             _currentMercenaryId;
	private List<MercenaryLevel> _mercenaryLevels;
	private Button 		    _closeButton;
	private UIText          _titleText;
	private UIText          _baseonText;
	private UIText          _bloodText;
	private UIText          _attackText;
	private UIText          _specialText;
	private GameObject      _content;
	private GameObject      _specialItem;
	private GameObject      _evolutionITem;
	private GameObject      _baseAttribute1;
	private GameObject      _baseAttribute2;

	public override void Init ()
	{
		base.Init ();
		InitComponent ();
		_titleText.text    = APIGame.LOC_TEXT ("HERO_LEVEL_HANDBOOK_001");
		_baseonText.text   = APIGame.LOC_TEXT ("HERO_LEVEL_HANDBOOK_002");
		_bloodText.text    = APIGame.LOC_TEXT ("HERO_LEVEL_HANDBOOK_003");
		_attackText.text   = APIGame.LOC_TEXT ("HERO_LEVEL_HANDBOOK_004");
		_specialText.text  = APIGame.LOC_TEXT ("HERO_LEVEL_HANDBOOK_005");

	}

	private void InitComponent ()
	{
		_closeButton       = this.uiComponents.buttons [0];
		_titleText         = this.uiComponents.texts [0] as UIText;
		_baseonText        = this.uiComponents.texts [1] as UIText;
		_bloodText         = this.uiComponents.texts [2] as UIText;
		_attackText        = this.uiComponents.texts [3] as UIText;
		_specialText       = this.uiComponents.texts [4] as UIText;
		_content           = this.uiComponents.objs[0];
		_baseAttribute1    = this.uiComponents.objs[2];
		// Each label gets its own TipsData captured by its own lambda, so the two tips keep
		// separate texts.
		TipsManager.TipsData data = new TipsManager.TipsData ();
		data.trigger = _baseAttribute1;
		data.direction = TipsDirection.HORIZONTAL;
		data.data = APIGame.LOC_TEXT("HERO_LEVEL_HANDBOOK_007");
		UIEventTrigger.Get (_baseAttribute1).onTips = (p) => {
			APIGame.tipsManager.ShowTips<TipsClickView>(data);
		};
		_baseAttribute2    = this.uiComponents.objs[3];
		TipsManager.TipsData data1 = new TipsManager.TipsData ();
		data1.trigger = _baseAttribute2;
		data1.direction = TipsDirection.HORIZONTAL;
		data1.data = APIGame.LOC_TEXT("HERO_LEVEL_HANDBOOK_008");
		UIEventTrigger.Get (_baseAttribute2).onTips = (p) => {
			APIGame.tipsManager.ShowTips<TipsClickView>(data1);
		};
		_specialItem       = this.uiComponents.objs[1];
		// The templates leave the content area and are hidden before anything is built, so
		// DestroyChildren in OnEnterComplete never removes them and they never appear as rows. The
		// entry template sits inside the section template, so it is moved out too; section clones
		// then carry no stray entry.
		_specialItem.transform.SetParent (this.transform);
		_specialItem.SetActive (false);
		_evolutionITem     = _specialItem.GetComponent<UIComponents>().objs[1];
		_evolutionITem.transform.SetParent (this.transform);
		_evolutionITem.SetActive (false);
	}

	public override void RefreshData (object obj)
	{
		base.RefreshData (obj);
		_currentMercenaryId                = Utils.CheckInt(obj.ToString());
		_mercenaryLevels                   = DataHelper.GetMercenaryLevels(_currentMercenaryId);
		// Sorting by level puts sections in ascending order; levels 5, 2, 9 appear as 2, 5, 9.
		_mercenaryLevels.Sort((x,y)=>x.level.CompareTo(y.level));
	}

	public override void OnEnterComplete ()
	{
		base.OnEnterComplete ();
		// Sections are rebuilt from scratch on each entry, so earlier clones are removed first.
		TransFormUtil.DestroyChildren (_content.transform);
		foreach (var info in _mercenaryLevels) {
			if(!string.IsNullOrEmpty(info.specialUpgrade))
			{
				GameObject go       = Instantiate(_specialItem,_content.transform);
				UIComponents component = go.GetComponent<UIComponents>();
				component.texts[0].text = APIGame.LOC_TEXT("HERO_LEVEL_HANDBOOK_006",info.level);
				// specialUpgrade is a JSON object. Under "skills" it holds a list of integer skill
				// ids; under any other key it holds a value read with AsString, so that value is
				// expected to be a JSON string.
				fsData data = fsJsonParser.Parse(info.specialUpgrade);
				foreach (var key in data.AsDictionary) {
					if(key.Key.Equals("skills"))
					{
						List<fsData> skills = key.Value.AsList;
						AddSkillSpecialEvolution(go,skills);
					}
					else
					{
						MercenaryAttribute attribute = DataHelper.GetMercenaryAttribute(key.Key);
						AddAttributeSpecialEvolution(go,attribute,key.Value.AsString);
					}


				}
				// The clone starts inactive because the template was hidden; it is shown only
				// after all its entries are added.
				go.SetActive(true);
			}
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_closeButton).onClick = OnCloseClick;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_closeButton).onClick = null;
	}

	private void OnCloseClick (GameObject obj)
	{
		Close ();
	}

	/// <summary>
	/// 技能特性
	/// </summary>
	private void AddSkillSpecialEvolution(GameObject specialItem,List<fsData> skills)
	{
		// Every skill id (read as Int64 and narrowed to int) becomes one entry under the section's
		// objs[0] row. A skill entry hides the attribute icon at images[0], shows the framed skill
		// icon (objs[0] and images[1]), and puts the mark in texts[1] and the name in texts[0].
		foreach (var skillId in skills) {
			var id               = (int)skillId.AsInt64;
			Skill       skill    = DataHelper.GetSkill (id);
			GameObject head      = specialItem.GetComponent<UIComponents> ().objs[0];
			GameObject go        = Instantiate (_evolutionITem, head.transform);
			go.SetActive(true);
			Image       icon     = go.GetComponent<UIComponents> ().images [0];
			icon.gameObject.SetActive (false);
			GameObject  bg       = go.GetComponent<UIComponents> ().objs [0];
			bg.SetActive (true);
			Image       image    = go.GetComponent<UIComponents> ().images[1];
			UIUtils.SetSprite (image, skill.resource.icon);
			go.GetComponent<UIComponents> ().texts [1].text = skill.mark;
			go.GetComponent<UIComponents> ().texts [0].text = skill.name;
			TipsManager.TipsData data  = new TipsManager.TipsData ();
			data.trigger               = go;
			data.direction             = TipsDirection.VERTICAL;
			data.data                  = skill;
			// data is declared inside the loop, so each entry's lambda captures its own TipsData.
			UIEventTrigger.Get (go).onTips = (p) => {
				APIGame.tipsManager.ShowTips<TipsClickView>(data);
			};
		}
	}

	/// <summary>
	/// 属性特性
	/// </summary>
	private void AddAttributeSpecialEvolution(GameObject specialItem,MercenaryAttribute attribute,string value)
	{
		// This is the reverse of the skill layout: the tiny attribute icon is shown, the skill
		// frame is hidden and the raw value goes in texts[0].
		GameObject head      = specialItem.GetComponent<UIComponents> ().objs[0];
		GameObject go        = Instantiate (_evolutionITem, head.transform);
		go.SetActive(true);
		Image       image    = go.GetComponent<UIComponents> ().images [0];
		image.gameObject.SetActive (true);
		UIUtils.SetSprite (image, attribute.resource.tinyIcon);
		GameObject  bg     = go.GetComponent<UIComponents> ().objs[0];
		bg.SetActive (false);
		go.GetComponent<UIComponents> ().texts [0].text = value;
		// The tip displays the attribute object itself, so its description is overwritten with
		// extraBonusHint formatted with this entry's value before the tip is attached.
		attribute.description  = StringUtils.fmt (attribute.extraBonusHint, value);
		TipsManager.TipsData data  = new TipsManager.TipsData ();
		data.trigger               = go;
		data.direction             = TipsDirection.VERTICAL;
		data.data                  = attribute;
		UIEventTrigger.Get (go).onTips = (p) => {
			APIGame.tipsManager.ShowTips<TipsClickView>(data);
		};
	}
}
