/*
 * A short tip dialog that shows the new ladder season's number and end date, and closes itself 3
 * seconds after its enter animation completes. RefreshData expects a Tuple<int, long> holding the
 * season number and the end time in milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderNewSeasonTipView : MiddleDialog
{
	public const string UI_RES_NAME = "NewSeasonTipPanel";
	
	private UIText _titleText;
	private UIText _seasonNameText;
	private UIText _endTimeText;

	private LadderActivatedViewModel _viewModel;

	public override void Init ()
	{
		base.Init();
		_viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
		InitCompnent();
		InitStaticalLabel();
	}

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        Utils.SetTimeout(delegate ()
        {
            // Runs once. The dialog needs no input to close.
            Close();
        }, 3f);
    }

    public override void RefreshData(object data)
	{
		base.RefreshData(data);

        // Any data that is not a Tuple<int, long> gives null here, and reading First then throws.
        Tuple<int, long> t = data as Tuple<int, long>;
        UpdateSeasonNumberText(t.First);
        UpdateSeasonEndTimeText(t.Second);
    }

    private void UpdateSeasonNumberText(int sn)
    {
        // The localized season label is followed by the number, separated by a space.
        _seasonNameText.text = string.Format("{0} {1}", APIGame.LOC_TEXT("LADDER_TEXT_01"), sn);
    }

    private void UpdateSeasonEndTimeText(long endTime)
    {
        // The end time is turned into a server-time date. Only the month and day are shown, so the
        // year and time of day are left out.
        System.DateTime dateTime = TimeUtil.MillisecondsToServerDate(endTime);
        int month = dateTime.Month;
        int day = dateTime.Day;
        _endTimeText.text = string.Format("{0} {1} / {2}", APIGame.LOC_TEXT("LADDER_TEXT_27"), month, day);
    }

    protected void InitCompnent()
	{
		_titleText = uiComponents.texts[0] as UIText;
		_seasonNameText = uiComponents.texts[1] as UIText;
		_endTimeText = uiComponents.texts[2] as UIText;
	}
	
	protected void InitStaticalLabel()
	{
		_titleText.text = APIGame.LOC_TEXT("LADDER_TEXT_26");
	}
}
