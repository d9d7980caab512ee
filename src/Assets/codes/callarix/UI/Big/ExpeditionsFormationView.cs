/*
 * Lets the player pick heroes for one expedition task and then dispatch them. RefreshData takes
 * the task, asks the view model for candidate heroes matching the task's tag, and builds one slot
 * per required mercenary. The hero grid is a TableView of rows holding five heroes each. Tapping a
 * hero in the grid toggles it in two parallel lists: ids in mercenaries and cards in
 * chooseCardVos. Each toggle calls UpdateHeroItems to redraw the slots, the level total and the
 * success-rate text. Dispatch sends the chosen ids to the server and closes the panel when the
 * response is accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ExpeditionFormationView : MiddleDialog, ITableViewDataSource
{
	public const string UI_RES_NAME = "ExpeditionsFormationPanel";
	private ExpeditionsViewModel _viewModel;
	private UIButton _closeBtn;
	private UIButton _dispathBtn;
	private UIText _dispathBtnText;
	private UIText _levelText;
	private UIText _levelCountText;
	private UIText _successRateText;
	private UIText _limitText;
	private UIText _limitText2;

	private ScrollRect _scrollRect;
	private TableView _tableView;
	private GameObject _heros;
	private GameObject _heroItem;
	/// <summary>
	/// Slot GameObjects created for the current task, one per required mercenary, in display order.
	/// </summary>
	private List<GameObject> _heroItems;
	private GameObject _formationItem;
	private ExpeditionFormationCell _expeditionFormationCell;

	public ActorEntrustTaskVO taskVo;
	public List<HeroCardVO> heroCardVos;
	/// <summary>
	/// Number of grid rows, with five heroes per row.
	/// </summary>
	private int _rawNum;
	/// <summary>
	/// Ids of the selected heroes, as sent to the server. It is kept in step with chooseCardVos on
	/// every add and remove.
	/// </summary>
	public List<int> mercenaries;
	public List<HeroCardVO> chooseCardVos;
	/// <summary>
	/// Grid items that have been bound to cards. HeroItemOnClick searches this list by hero id to
	/// clear the grid highlight when a slot is tapped.
	/// </summary>
	public List<ExpeditionFormationItem> expeditionFormationItems;
	/// <summary>
	/// Chosen total level divided by required total level. It is clamped to 1 only when no bonus
	/// text is shown, so analytics can receive values above 1.
	/// </summary>
	private double _taskRate;

	public const UITextStyleType NORMAL_RATE = UITextStyleType.BROWN_NUMBER_24;
	public const UITextStyleType UPPER_ADD_RATE = UITextStyleType.GREEN_NUMBER_24;

	public override void Init()
	{
		base.Init();
		_viewModel = APIGame.viewModelManager.expeditionsViewModel;
		InitComponents();

		_dispathBtnText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_002");
		_levelText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_019");
		_limitText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_013");
	}

	private void InitComponents()
	{
 		_closeBtn = this.uiComponents.buttons[1] as UIButton;
		_dispathBtn = this.uiComponents.buttons[0] as UIButton;
		_dispathBtnText = this.uiComponents.texts[0] as UIText;
		_levelText = this.uiComponents.texts[1] as UIText;
		_levelCountText = this.uiComponents.texts[2] as UIText;
		_successRateText = this.uiComponents.texts[3] as UIText;
		_limitText = this.uiComponents.texts[4] as UIText;
		_limitText2 = this.uiComponents.texts[5] as UIText;

		_scrollRect = this.uiComponents.scrollRects[0];
		_tableView = _scrollRect.gameObject.AddComponent<TableView>();

		_heros = this.uiComponents.objs[0];
		_heroItem = _heros.GetComponent<UIComponents>().objs[0];
		// Moves the slot template out of the slot container, so that DestroyChildren in
		// CreateHeroItems never destroys it.
		_heroItem.transform.SetParent(this.transform);
		_heroItem.gameObject.SetActive(false);

		_formationItem = this.uiComponents.objs[1];
		_expeditionFormationCell = _formationItem.AddComponent<ExpeditionFormationCell>();
		// Moves the cell template out of the scroll content and hides it. It serves only as the
		// source for Instantiate.
		_expeditionFormationCell.gameObject.transform.SetParent(this.transform);
		_expeditionFormationCell.gameObject.SetActive(false);
	}

	public override void RefreshData(object data)
	{	
		base.RefreshData(data);	
		// All selection state is rebuilt on each refresh, so nothing carries over from a previous
		// task.
		_heroItems = new List<GameObject>();
		mercenaries = new List<int>();
		chooseCardVos = new List<HeroCardVO>();
		expeditionFormationItems = new List<ExpeditionFormationItem>();
		taskVo = data as ActorEntrustTaskVO;
		heroCardVos = _viewModel.FormationHeroCardVos(taskVo.task.requirement.tag);
		_successRateText.text = SuccessRateText();
		// Rounds up, so a partly filled last row still counts. Example: 12 heroes gives 12/5 =
		// 2.4, which becomes 3 rows.
		_rawNum = (int)Math.Ceiling(heroCardVos.Count / 5.0d);
		UpdateLimit();
		CreateHeroItems();
		UpdateHeroItems();
	}

	private void UpdateLimit()
	{
		if (taskVo.task.requirement.tag == 0)
		{
			_limitText.gameObject.SetActive(false);
			_limitText2.gameObject.SetActive(false);
		}else
		{
			_limitText.gameObject.SetActive(true);
			_limitText2.gameObject.SetActive(true);
			_limitText2.text = DataHelper.GetTag(taskVo.task.requirement.tag).name;
		}
	}

	public override void OnEnterComplete()
	{
		base.OnEnterComplete();
		// The grid is bound only after the enter transition, so cells are created against the
		// lists that RefreshData has already filled.
		_tableView.dataSource = this;
		_scrollRect.verticalNormalizedPosition = 1;
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeBtn).onClick = OnCloseButtonClick;
		UIEventTrigger.Get(_dispathBtn).onClick = OnDispathButtonClick;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeBtn).onClick = null;
		UIEventTrigger.Get(_dispathBtn).onClick = null;
	}

	private void OnCloseButtonClick(GameObject obj)
	{
		Close();
	}

	private void OnDispathButtonClick(GameObject obj)
	{

		// A dispatch needs at least one chosen hero. Fewer than mercenaryAmount is allowed.
		if (mercenaries.Count <= 0)
		{
			Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_018"), 2, UITextStyleType.CAPTION);
			return;
		}
		Log.Debug("出征英雄出征英雄出征英雄出征英雄", JSON.Encode(mercenaries));
		HUDView.Show();
		// The task slot is sent as a string and the hero ids as a JSON array. The HUD overlay
		// stays up until the callback removes it.
		GameService.AcceptEntrustTask(taskVo.slot + "", JSON.Encode(mercenaries), delegate(ServiceResponse response)
		{
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				Close();
				var result = response.message as Result<ActorEntrustTaskVO>;
				ActorEntrustTaskVO actorEntrustTaskVO = result.result;
				// Other listeners receive the updated task through the actor's
				// UPDATE_EXPEDITION_TASK notification.
				GameData.actor.Notify("UPDATE_EXPEDITION_TASK", actorEntrustTaskVO);
				APIGame.ddnaManager.SendGameFlow("ENTRUST_START", "<NULL>", string.Empty, string.Empty);
				APIGame.ddnaManager.SendUserAction("expedition", "start", taskVo.task.star + string.Empty, _taskRate + string.Empty, string.Empty);
			}
		});
		
	}


	private string SuccessRateText()
	{
		string reward_ratio = string.Empty;
		int totalLevel = CurrentLevel();
		// Example: chosen levels summing to 150 against a requirement of 100 give a rate of 1.5.
		_taskRate = (double)totalLevel / taskVo.task.requirement.totalLevel;
		if (_taskRate >= 1)
		{
			if (taskVo.task.reward != null && taskVo.task.reward.amount != 0)
			{
				// Bonus above the base amount, rounded down. Example: rate 1.5 and reward amount
				// 40 give 1.5*40 - 40 = 20.
				double result = _taskRate * taskVo.task.reward.amount - taskVo.task.reward.amount;
				int floor = (int)Math.Floor(result);
				if (floor != 0)
				{
					reward_ratio = APIGame.LOC_TEXT("EXPEDITION_VIEW_007", floor) + "    ";
				}
			}
			
			if (taskVo.task.money != null && taskVo.task.money.amount != 0)
			{
				double result = _taskRate * taskVo.task.money.amount - taskVo.task.money.amount;
				int floor = (int)Math.Floor(result);
				if (floor != 0)
				{
					
					// Money bonus text is added only for gold or diamond. Other currency ids add
					// nothing.
					if (taskVo.task.money.currencyId == (int)CurrencyType.GOLD)
					{
						reward_ratio += APIGame.LOC_TEXT("EXPEDITION_VIEW_008", floor);
					}else if (taskVo.task.money.currencyId == (int)CurrencyType.DIAMOND)
					{
						reward_ratio += APIGame.LOC_TEXT("EXPEDITION_VIEW_009", floor);
					}
				}
			}
			_successRateText.SetStyle(UITextStyleType.GREEN_NUMBER_24);
		}else
		{
			_successRateText.SetStyle(UITextStyleType.BROWN_NUMBER_24);
		}

		// With no bonus text, the text shows the plain percentage instead. Example: rate 0.734
		// shows 73. A rate at or above 1 whose bonuses all round down to 0 is capped and shows
		// 100.
		if (string.IsNullOrEmpty(reward_ratio))
		{
			if (_taskRate > 1)
			{
				_taskRate = 1;
			}
			reward_ratio = APIGame.LOC_TEXT("EXPEDITION_VIEW_006", Math.Floor(_taskRate* 100));
		}
		return reward_ratio;
	}

	private int CurrentLevel()
	{
		int currentLevel = 0;
		foreach (HeroCardVO heroCardVO in chooseCardVos)
		{
			currentLevel += heroCardVO.level;
		}
		return currentLevel;
		
	}

	private void CreateHeroItems()
	{
		_heros.transform.DestroyChildren();
		// One slot per required mercenary. A fresh ExpeditionFormationHeroItem is attached to each
		// clone, and each click is routed to HeroItemOnClick.
		for (int i = 0; i < taskVo.task.requirement.mercenaryAmount; i++)
		{
			GameObject go = GameObject.Instantiate(_heroItem, _heros.transform);
			go.SetActive(true);
			UIEventTrigger.Get(go).onClick = HeroItemOnClick;
			ExpeditionFormationHeroItem heroItem = go.AddComponent<ExpeditionFormationHeroItem>();
			heroItem.InitComponent();
			_heroItems.Add(go);
		}
	}

	private void UpdateHeroItems()
	{
		for (int i = 0; i < _heroItems.Count; i++)
		{
			GameObject heroItemGo = _heroItems[i] as GameObject;
			ExpeditionFormationHeroItem heroItem = heroItemGo.GetComponent<ExpeditionFormationHeroItem>();
			// Slot i shows the i-th chosen hero, so the order of selection decides slot order.
			// Slots beyond the selection are cleared.
			if (i < chooseCardVos.Count)
			{
				heroItem.UpdateItem(chooseCardVos[i]);
			}else
			{
				heroItem.UpdateItem(null);
			}
		}
		// Shown as chosen/required total level, for example "150/100".
		_levelCountText.text = CurrentLevel() + "/" + taskVo.task.requirement.totalLevel;
		_successRateText.text = SuccessRateText();
	}

	private void HeroItemOnClick(GameObject obj)
	{
		ExpeditionFormationHeroItem heroItem = obj.GetComponent<ExpeditionFormationHeroItem>();
		// Tapping an empty slot does nothing here.
		if (heroItem.heroCardVo == null)
		{
			return;
		}

		// Finds the grid item holding the same hero id and deselects it, using the same steps as a
		// second tap in OnClickFormationHero.
		foreach (ExpeditionFormationItem item in  expeditionFormationItems)
		{
			Log.Debug(item.heroCardVo.id, heroItem.heroCardVo.id);
			if (item.heroCardVo.id == heroItem.heroCardVo.id)
			{
				Log.Debug("重选英雄");
				item.heroCardVo.isSelected = false;
				mercenaries.Remove(item.heroCardVo.id);
				chooseCardVos.Remove(item.heroCardVo);
				item.SetSelect(false);
				UpdateHeroItems();
				break;
			}
		}
	}

	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		return _rawNum;
	}

	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		return 150;
	}

	public TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		ExpeditionFormationCell cell = _tableView.GetReusableCell(_expeditionFormationCell.reuseIdentifier) as ExpeditionFormationCell;

		// Only newly created cells get their five item clones. Reused cells already have them and
		// are simply refreshed with the row's heroes.
		if (cell == null)
		{
			cell = GameObject.Instantiate<ExpeditionFormationCell>(_expeditionFormationCell);
			cell.Initialize(cell.gameObject, this);
			cell.gameObject.SetActive(true);
			cell.transform.localScale = Vector3.one;
			SetFormationHeroCell(cell);
		}

		Log.Debug("SelectHeroCell", row);
		cell.name = "SelectHeroCell" + row;
		RefreshFormationHeroCell(GetHeroCardVoByRow(row), cell);
		return cell;
	}

	public void SetFormationHeroCell(ExpeditionFormationCell Cell)
	{
		// Moves the item template out of the cell and hides it. It then makes five clones, one per
		// column, each wired to OnClickFormationHero.
		Cell.formationItem.transform.SetParent(this.transform);
		Cell.formationItem.SetActive(false);
		for (int i = 0; i < 5; i++)
		{
			var cloneGo = GameObject.Instantiate(Cell.formationItem);
			cloneGo.transform.localScale = Vector3.one;
			cloneGo.transform.SetParent(Cell.transform);
			cloneGo.name = "formationHero" + i;
			cloneGo.SetActive(true);
			Cell.expeditionFormationItem[i] = cloneGo.GetComponent<ExpeditionFormationItem>();
			Cell.expeditionFormationItem[i].InitComponent();
			UIEventTriggerInScrollRect.Get(Cell.expeditionFormationItem[i].gameObject).onClick = OnClickFormationHero;
		}
	}

	public void RefreshFormationHeroCell(HeroCardVO[] heroCardVo, ExpeditionFormationCell Cell)
	{
		for (int i = 0; i < 5; i++)
		{
			// The last row can be short. Example: with 12 heroes, row 2 holds 2 cards, so columns
			// 2 to 4 are refreshed with null.
			if (i >= heroCardVo.Length)
			{
				Cell.expeditionFormationItem[i].Refresh(null);

				expeditionFormationItems.Add(Cell.expeditionFormationItem[i]);
				continue;
			}

			Cell.heroCardVos[i] = heroCardVo[i];
			Cell.expeditionFormationItem[i].heroCardVo = heroCardVo[i];
			Cell.expeditionFormationItem[i].Refresh(heroCardVo[i]);
			// Adds a bound item only when no item with this hero id is listed yet, since cells are
			// refreshed again as rows come into view.
			ExpeditionFormationItem t = expeditionFormationItems.Find(x => x.heroCardVo.id == heroCardVo[i].id);
			if (t == null)
			{
				expeditionFormationItems.Add(Cell.expeditionFormationItem[i]);	
			}
		}
	}

	private HeroCardVO[] GetHeroCardVoByRow(int row)
	{
		var heroCardVoArray = new List<HeroCardVO>();
		for (int i = 0; i < 5; i++)
		{
			// Adds the card only if the flat index row*5+i is inside heroCardVos. Example: with 12
			// heroes, row 2 gives indices 10 and 11.
			if (row * 5 + i <= heroCardVos.Count - 1)
			{
				heroCardVoArray.Add(heroCardVos[row* 5 + i]);
			}

		}
		return heroCardVoArray.ToArray();
	}


	private void OnClickFormationHero(GameObject obj)
	{
		ExpeditionFormationItem formationHero = obj.GetComponent<ExpeditionFormationItem>();
		// Heroes already on another expedition, or not matching the task's tag, cannot be
		// selected.
		if (formationHero.heroCardVo.isEntrust)
		{
			return;
		}
		if (!formationHero.heroCardVo.isTag)
		{
			return;
		}

		Log.Debug("选择英雄", formationHero.heroCardVo.id);
		int index = mercenaries.IndexOf(formationHero.heroCardVo.id);
		if (index == -1)
		{
			// Adding stops once the selection reaches mercenaryAmount. Removing is always allowed.
			if (mercenaries.Count >= taskVo.task.requirement.mercenaryAmount)
			{
				Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_020"), 1.0f, UITextStyleType.CAPTION);
				return;
			}
			Log.Debug("添加英雄");
			formationHero.heroCardVo.isSelected = true;
			mercenaries.Add(formationHero.heroCardVo.id);
			chooseCardVos.Add(formationHero.heroCardVo);
			formationHero.SetSelect(true);
		}else
		{
			Log.Debug("重选英雄");
			formationHero.heroCardVo.isSelected = false;
			mercenaries.Remove(formationHero.heroCardVo.id);
			chooseCardVos.Remove(formationHero.heroCardVo);
			formationHero.SetSelect(false);
		}
		UpdateHeroItems();
	}



	
}
