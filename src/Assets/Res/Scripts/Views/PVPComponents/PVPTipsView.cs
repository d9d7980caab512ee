/*
 * Base dialog for PVP tips, with a rename box (name input and OK button) and a tips box. Init
 * fetches components by fixed index first, then sets the fixed localized labels; the second step
 * needs the first. The box-showing and click methods are empty virtual hooks, so the behaviour
 * lives in derived classes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPTipsView : MiddleDialog
{
	protected UnityEngine.UI.Button _okBtn;

	protected UIText _okBtnText;

	protected UIText _sayText;

	protected UIText _renameTitleText;

	protected UIText _renameDescribeText;

	protected UIText _tipTitleText;

	protected UIText _tipDescribeText;

	protected UIText _nameText;

	protected Text _placeholderText;

	protected InputField _nameInput;

	protected GameObject _renameBox;

	protected GameObject _tipsBox;

	protected int _status;


	public PVPTipsView()
	{
	}

	public override void Init()
	{
		base.Init();
		this.InitCompnents();
		this.InitStaticalLabels();
	}

	protected virtual void InitCompnents()
	{
		this._sayText = this.uiComponents.texts[0] as UIText;
		this._renameTitleText = this.uiComponents.texts[1] as UIText;
		this._renameDescribeText = this.uiComponents.texts[2] as UIText;
		this._tipTitleText = this.uiComponents.texts[3] as UIText;
		this._tipDescribeText = this.uiComponents.texts[4] as UIText;
		this._nameText = this.uiComponents.texts[5] as UIText;
		// texts[6] is kept as a plain Text, without the UIText cast used for the other labels.
		this._placeholderText = this.uiComponents.texts[6];
		this._okBtnText = this.uiComponents.texts[7] as UIText;
		this._nameInput = this.uiComponents.inputs[0];
		this._renameBox = this.uiComponents.objs[0];
		this._tipsBox = this.uiComponents.objs[1];
		this._okBtn = this.uiComponents.buttons[0];
	}

	protected virtual void InitStaticalLabels()
	{
		// Only the rename labels and the OK text are fixed here. The say, tip and name texts are
		// left for the show hooks to fill.
		this._renameTitleText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_31", new object[0]);
		this._renameDescribeText.text = APIGame.LOC_TEXT_N("ARENA_TEXT_33", new object[0]);
		this._placeholderText.text = APIGame.LOC_TEXT("ARENA_TEXT_32", new object[0]);
		this._okBtnText.text = APIGame.LOC_TEXT("ARENA_TEXT_34", new object[0]);
	}

	protected virtual void ShowRenameBox()
	{
	}

	protected virtual void ShowFirstEnterBox()
	{
	}

	protected virtual void ShowFirstCombatBox()
	{
	}

	protected virtual void ShowAutoSetDefenseTeamBox()
	{
	}

	protected virtual void OnRenameBtnClick(GameObject go)
	{
	}

	protected virtual void OnFirstTipBtnClick(GameObject go)
	{
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		// Clears the OK button's click handler, which this class never assigns itself.
		UIEventTrigger.Get(this._okBtn).onClick = null;
	}
}
