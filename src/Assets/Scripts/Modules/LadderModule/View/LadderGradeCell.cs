/*
 * Fills one ladder grade row of a table view: the grade title and number, the score range, gold
 * and kill amounts, card rewards, a stage model, and a vertical track of one-time score rewards.
 * Initialize must run with the row's GameObject to bind widgets by index from its UIComponents.
 * UpdatePrefab then redraws everything for a GradeVO and the row height. The reward track reuses a
 * growing pool of LadderScoreAward markers cloned from a template. It puts each marker under a
 * shallow or deep root by the actor's score and lays the markers out from top to bottom. Clicking
 * a claimable marker calls OpenTaskAward, which checks claim order, blocks repeat clicks and hands
 * the claim to the task view model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using gameObjectFactory;
using superTween;

public class LadderGradeCell : TableViewCell
{
	/// <summary>
	/// Score gap between reward markers on the track; it also divides the grade's score span to
	/// give the marker count.
	/// </summary>
	private const int ScoreStep = 50;
	/// <summary>
	/// Task type id passed to DataHelper.GetTasks to fetch the ladder score reward tasks.
	/// </summary>
	private const int LadderTaskTypeId = 6;
	/// <summary>
	/// Award targetType for item rewards; these are claimed directly, without opening the reward
	/// popup.
	/// </summary>
	private const int AwardTypeItem = 8;

	private UIComponents _components;
	private Text         _titleText;
	private Text         _scoreText;
	private Text         _iArenaText;

	// Award
	private Text _winLabel;
	private Text _goldTipLabel;
	private Text _goldAmountText;
	private Text _killAmountText;

	protected GradeVO _gradeVo;

	protected GameObject _cardGroup;
	protected Image      _stageImage;

	protected Image _titleBgImage;
	protected Image _titleLightImage;

	private GameObject _stage;
	private UIButton   _infoButton;
	private UIText     _seasonAwardLabel;

	private Slider _slider;
	private GameObject _rootDeepObj;
	private GameObject _rootShallowObj;
	private GameObject _itemDeepObj;

	/// <summary>
	/// Pool of markers that grows as rows need more of them and is never shrunk; unused entries are
	/// hidden on each update.
	/// </summary>
	private List<LadderScoreAward> _ladderScoreAwards;
	/// <summary>
	/// Template's local position; clones keep its x and z and only get a new y.
	/// </summary>
	private Vector3 _itemDeepOldPos;
	private float _cellHeight;
	/// <summary>
	/// True while a claim is in flight; OpenTaskAward sets it and either result callback of
	/// PickTaskAward clears it.
	/// </summary>
	private bool _pickAwarding;

	public void Initialize(GameObject go)
	{
		// Binding happens only on the first call, so a recycled cell that is initialized again
		// keeps its widgets and its marker pool.
		if (_components == null)
		{
			_components = go.GetComponent<UIComponents>();
			InitComponets();
			_ladderScoreAwards = new List<LadderScoreAward>();
			InitStaticalLabel();
		}
	}

	/// <summary>
	/// The order of the UIComponents arrays comes from the prefab: texts 0-7, images 0-2, objs 0-2
	/// and buttons 0 must match the indices used here.
	/// </summary>
	protected void InitComponets()
	{
		_titleText = _components.texts[0];
		UIUtils.SetFixFontSize(_titleText as UIText);

		_scoreText = _components.texts[1];

		_iArenaText = _components.texts[2];

		_winLabel = _components.texts[3];
		_goldTipLabel = _components.texts[4];
		_goldAmountText = _components.texts[5];
		(_goldAmountText as IconText).StyleType = UITextStyleType.EndingFollowImage;

		_killAmountText = _components.texts[6];

		//GradeCell
		_cardGroup = _components.objs[0];

		_stageImage = _components.images[0];

		//TitleCell
		_titleBgImage = _components.images[1];
		_titleLightImage = _components.images[2];

		//StageCell
		_stage = _components.objs[1];


		// 积分奖励
		_infoButton = _components.buttons[0] as UIButton;
		UIEventTrigger.Get(_infoButton).onClick = OnInfoButtonClick;
		_seasonAwardLabel = _components.texts[7] as UIText;

		UIComponents rankingBoxComponent = _components.objs[2].GetComponent<UIComponents>();
		this._slider      = rankingBoxComponent.sliders[0];
		this._rootDeepObj = rankingBoxComponent.objs[0];
		this._rootShallowObj   = rankingBoxComponent.objs[1];
		this._itemDeepObj = rankingBoxComponent.objs[2];
		// Saved before any clones are made, since every marker position is built from it.
		_itemDeepOldPos  = _itemDeepObj.transform.localPosition;
	}

	protected void InitStaticalLabel()
	{
		_winLabel.text = APIGame.LOC_TEXT("LADDER_TEXT_41");
		_goldTipLabel.text = APIGame.LOC_TEXT("LADDER_TEXT_42");
		_seasonAwardLabel.text = APIGame.LOC_TEXT("LADDER_TEXT_53");
	}

	private void OnInfoButtonClick(GameObject obj)
	{
		// Packs the season chest list, a localized rule text, an empty string, a title label and 0
		// into the tuple the ladder rule view event expects. The rule text holds the time left
		// until season end, from server milliseconds, and the season combat count.
		List<RankingAwardVO> cells = APIGame.viewModelManager.ladderActivatedViewModel.GetSeasonGradeChests();
		LadderVo ladderVo = APIGame.viewModelManager.ladderActivatedViewModel.GetLadderVo();
		var data = new Tuple<List<RankingAwardVO>, string, string, string, int>(
			cells,
			APIGame.LOC_TEXT_N("RULES_LADDER_SEASON", TimeUtil.FormatCountdown(ladderVo.seasonEndTime - TimeUtil.ServerMilliseconds), ladderVo.seasonCombatCount),
			string.Empty,
			APIGame.LOC_TEXT("LADDER_TEXT_15"), 0
		);
		APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", data);
	}

	/// <summary>
	/// The grade and row height are stored first because every Update step below reads them; the
	/// row height sets the spacing of the reward markers.
	/// </summary>
	public void UpdatePrefab(GradeVO gradeVo, float cellHeight)
	{
		_gradeVo = gradeVo;
		_cellHeight = cellHeight;

		UpdateTitleText();
		UpdateScoreText();
		UpdateGoldAmountText();
		UpdateMaxKilledAmountText();
		UpdateStageImage();
		UpdateCards();
		UpdateScoreAward();
	}

	public void ShowIGradeTag(int igrade)
	{
		// Highlights the title when the given grade equals this row's grade and restores the plain
		// background otherwise.
		if (igrade == _gradeVo.grade)
		{
			_titleLightImage.gameObject.SetActive(true);
			UIUtils.SetSprite(_titleBgImage, "result_win_title_bg");
		}
		else
		{
			_titleLightImage.gameObject.SetActive(false);
			UIUtils.SetSprite(_titleBgImage, "title_bg_01");
		}
	}

	protected void UpdateTitleText()
	{
		// Grades below 1 hide the season award button and its label.
		if (_gradeVo.grade >= 1)
        {
			_infoButton.gameObject.SetActive(true);
			_seasonAwardLabel.gameObject.SetActive(true);
		}
        else
        {
			_infoButton.gameObject.SetActive(false);
			_seasonAwardLabel.gameObject.SetActive(false);
		}
		_iArenaText.gameObject.SetActive(true);
		_iArenaText.text = APIGame.LOC_TEXT("LADDER_TEXT_39", _gradeVo.grade);
		LadderGrade grade = DataHelper.GetLadderGrade(_gradeVo.grade);
		// The grade record is looked up now and captured, so the text written on the next frame
		// uses this call's grade.
		SuperTween.Instance.NextFrameCall(() =>
		{
			_titleText.text = grade.name;
		});
	}

	protected void UpdateScoreText()
	{
		LadderGrade nextLadderGrade = GetNextGrade();

		if (nextLadderGrade != null)
		{
			// Example: minScore 1000 with the next grade starting at 1200 gives "1000-1199". The
			// top grade has no next grade and shows an open-ended localized text instead.
			_scoreText.text = _gradeVo.minScore + "-" + (nextLadderGrade.score - 1);
		}
		else
		{
			_scoreText.text = APIGame.LOC_TEXT("LADDER_TEXT_51",_gradeVo.minScore);
		}
	}

	private LadderGrade GetNextGrade()
	{
		// Grades are looked up by consecutive numbers; a null result means there is no next grade.
		int nextWinScore = _gradeVo.grade + 1;
		return GetGrade(nextWinScore);
	}

	private LadderGrade GetGrade(int grade)
	{
		LadderGrade ladderGrade = DataHelper.GetLadderGrade(grade);
		return ladderGrade;
	}

	private LadderGrade GetMaxLadderGrade()
	{
		LadderGrade ladderGrade = DataHelper.GetMaxLadderGrade();
		return ladderGrade;
	}

	protected void UpdateScoreAward()
	{
		// Reset the slider and hide every pooled marker, so markers beyond this row's count stay
		// hidden.
		this._slider.value = 0;

		this._ladderScoreAwards.ForEach(x =>
		{
			x.HideUI();
		});
		LadderGrade nextGrade = GetNextGrade();

		if (nextGrade == null)
		{
			// At the top grade there is no next grade, so the maximum grade stands in as the
			// track's end.
			nextGrade = GetMaxLadderGrade();
		}

		LadderGrade curGrade = GetGrade(_gradeVo.grade);

		// 积分达到最高等级
		if (nextGrade == curGrade)
		{
			// When that fallback is the same object as the current grade, the track is shown full
			// if the score is above that grade's score and empty otherwise, and no markers are
			// placed.
			this._slider.value = _gradeVo.actorScore > nextGrade.score ? 1 : 0;
			return;
		}

		if (curGrade != null &&  curGrade.score < _gradeVo.actorScore)
		{
			// Fraction of the way from the current grade's score to the next: current 1000, next
			// 1200 and score 1100 give 0.5. A score at or below the current grade's score leaves
			// the slider at 0.
			this._slider.value = (float)(_gradeVo.actorScore - curGrade.score) / (nextGrade.score - curGrade.score);
		}

		//取数据
		List<Task> tasks = GetTasks(curGrade.score + 1, nextGrade.score);
		// One marker per ScoreStep, with both ends included: 1000 to 1200 gives 200 / 50 + 1 = 5
		// markers at 1000, 1050, 1100, 1150 and 1200. Tasks are fetched from one above the current
		// score, so the marker at exactly that score finds no task and stays hidden.
		int taskCount    = (nextGrade.score - curGrade.score) / ScoreStep + 1;


		for (int i = 0; i < taskCount; i++)
		{
			// Markers are filled from the highest threshold down. i = 0 is the top threshold (1200
			// in the example) at y 0, and the last marker is the grade's own score, placed lowest.
			int reverseI         = taskCount - 1 - i;
			// Reached thresholds go under the shallow root and unreached ones under the deep root.
			Transform rootTransform = _gradeVo.actorScore >= curGrade.score + ScoreStep * reverseI
				? this._rootShallowObj.transform
				: this._rootDeepObj.transform;

			// Line image: ladder_06 once the score has passed the threshold, ladder_07 below it,
			// ladder_09 when the score is exactly on it.
			string imgname = _gradeVo.actorScore > curGrade.score + ScoreStep * reverseI ? "ladder_06" : "ladder_07";
			if (_gradeVo.actorScore == curGrade.score + ScoreStep * reverseI)
			{
				imgname = "ladder_09";
			}
			//创建脚本挂载在上面
			LadderScoreAward ladderScoreAward;
			// The pool grows only when this row needs more markers than earlier rows did; the
			// clone is created directly under the chosen root.
			if (this._ladderScoreAwards.Count <= i)
			{
				GameObject newObj            = GameObject.Instantiate(this._itemDeepObj, rootTransform);
				ladderScoreAward             = newObj.AddComponent<LadderScoreAward>();
				ladderScoreAward.gameObject.SetActive(false);
				this._ladderScoreAwards.Add(ladderScoreAward.Init(OpenTaskAward));
			}

			// A reused marker may still sit under the other root from an earlier update.
			if (this._ladderScoreAwards[i].transform.parent != rootTransform)
			{
				this._ladderScoreAwards[i].transform.SetParent(rootTransform);
			}

			//重设位置 
			float subHeight = this._cellHeight / (taskCount - 1);
			// With 5 markers and a row height of 400, subHeight is 100, so the markers sit at y 0,
			// -100, -200, -300 and -400.
			this._ladderScoreAwards[i].transform.localPosition
				= new Vector3(_itemDeepOldPos.x, -subHeight * (i), _itemDeepOldPos.z);

			// Each marker stays hidden unless a task with a nonzero id matches its exact
			// threshold; RefreshUI then shows it.
			this._ladderScoreAwards[i].HideUI();

			if (tasks != null)
			{
				Task curTask = tasks.Find(x => x.progressRequirement == curGrade.score + ScoreStep * reverseI);

				if (curTask != null && curTask.id != 0)
				{
					this._ladderScoreAwards[i].RefreshUI(curTask, imgname);
				}
			}
		}
	}

	/// <summary>
	/// Keeps the ladder tasks whose progressRequirement falls in the inclusive range.
	/// </summary>
	private List<Task> GetTasks(int minScore, int maxScore)
	{
		List<Task> needTasks =
			DataHelper.GetTasks(LadderTaskTypeId).FindAll(x => x.progressRequirement >= minScore && x.progressRequirement <= maxScore);
		return needTasks;
	}

	/// <summary>
	/// Claim-order rule: a task can be claimed only when no task with a lower requirement is in
	/// COMPLETED status, that is, finished but not yet claimed. The full task list is scanned on
	/// each call.
	/// </summary>
	private bool CheckCanAccept(Task task)
	{
		List<Task> allTasks = DataHelper.GetTasks(LadderTaskTypeId);//全部数据
		for (int i = 0; i < allTasks.Count; i++)
		{
			//该物品 最低分数
			if (allTasks[i].progressRequirement < task.progressRequirement)
			{
				//检查奖励都领取
				if (GameData.actor.GetActorTaskStatusFromAll(allTasks[i].id)
				    == GameConstant.TASK_STATUS_COMPLETED)
				{
					return false;
				}
			}
		}
		return true;
	}


	private void OpenTaskAward(Task task, LadderScoreAward script)
	{   //防止二次点击
		// Ignore clicks while a claim is still in flight.
		if (this._pickAwarding)
		{
			return;
		}

		// Lower rewards must be claimed first; otherwise show a toast and leave the in-flight flag
		// clear.
		if (!CheckCanAccept(task))
		{
			Toast.Show(APIGame.LOC_TEXT("TASK_TEXT_010"), 1, UITextStyleType.CenterSettlementText);
			return;
		}

		this._pickAwarding = true;
		ActorTask actorTask = GameData.actor.GetActorTask(task.id);
		TaskRewardView.TaskRewardViewVO data = new TaskRewardView.TaskRewardViewVO();
		data.title = actorTask.task.task.name;
		data.rewardList = new List<Acquisition>();
		for (int i = 0; i < task.awards.Count; i++)
		{
			data.rewardList.Add(task.awards[i]);
		}
		// On success, clear the flag, redraw this marker with the task and ask the ladder view to
		// refresh its score award state; on failure, only clear the flag.
		data.callBack = () =>
		{
			Log.Debug("领取天梯积分一次性奖励");
			APIGame.viewModelManager.taskViewModel.PickTaskAward
			(
				actorTask,
				this.gameObject.transform.position,
				() =>
				{
					this._pickAwarding = false;
					script.RefreshUI(task);
					APIGame.viewManager.GetView<LadderActivatedView>().GetScoreAwardUpdate();
				},
				() =>
				{
					this._pickAwarding = false;
				}
			);
		};
		// Only the first award's type decides. Item rewards run the claim callback at once; any
		// other type opens the task reward popup with the callback in its data.
		Award taskAward = DataHelper.GetTask(actorTask.task.id).awards[0];
		if (taskAward.targetType == AwardTypeItem)
		{
			//如果发奖励的数据是bbitem，不会弹出礼包界面
			data.callBack();
		}
		else
		{
			APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_TaskReward_show", data);
		}
	}

	protected void UpdateGoldAmountText()
	{
		// Rich-text image tag followed by the amount, drawn with the ending-follow-image style set
		// in InitComponets.
		_goldAmountText.text = $"<img src=tiny_icon_gold scale=1 /> x {_gradeVo.AwardVo.maxMoneyCount}";
	}

	protected void UpdateMaxKilledAmountText()
	{
		_killAmountText.text = APIGame.LOC_TEXT("LADDER_TEXT_43", _gradeVo.killedMaxAmount);
	}

	protected void UpdateStageImage()
	{
		// Show the stage model holder at 0.6 scale and hide the static stage image.
		_stage.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		_stageImage.gameObject.SetActive(false);
		this._stage.gameObject.SetActive(true);

		// When the factory returns the stage_<grade> instance, earlier children are destroyed
		// first so only one model remains. SetParent with false keeps the instance's local
		// transform.
		System.Action <GameObject> action = instance =>
		{
			//Destroy old one
			TransFormUtil.DestroyChildren(_stage.transform);
			instance.transform.SetParent(_stage.transform, false);
		};
		GameObjectFactory.Instance.GetGameObject
		(
			"stage_" + _gradeVo.grade,
			action
		);
	}

	protected void UpdateCards()
	{
		// The card group's first four children are, in order, the green, blue, purple and orange
		// slots.
		var arr = TransFormUtil.GetChildren(_cardGroup.transform).ToList();
		UpdateCardAmount(arr[0].gameObject, _gradeVo.AwardVo.greenCardCount);
		UpdateCardAmount(arr[1].gameObject, _gradeVo.AwardVo.blueCardCount);
		UpdateCardAmount(arr[2].gameObject, _gradeVo.AwardVo.purpleCardCount);
		UpdateCardAmount(arr[3].gameObject, _gradeVo.AwardVo.orangeCardCount);
	}

	protected void UpdateCardAmount(GameObject card, int amount)
	{
		// Zero or negative amounts hide the slot.
		if (amount <= 0)
		{
			card.SetActive(false);
			return;
		}

		card.SetActive(true);

		UIText icon = card.transform.GetChild(0).gameObject.GetComponent<UIText>();
		icon.text = APIGame.LOC_TEXT("LADDER_TEXT_45");

		// The count text is the first child of the slot's second child.
		UIText number = card.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<UIText>();
		number.text = "x" + amount;
	}
}
