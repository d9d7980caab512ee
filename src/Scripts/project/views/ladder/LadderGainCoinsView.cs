/*
 * A full-screen modal view that only sets its view type in Init, while its other overrides just
 * call the base class.
 */
using UnityEngine.UI;

public class LadderGainCoinsView : BaseView
{
	public const string UI_RES_NAME = "LadderGainCoinsPanel";	
	
	public override void Init ()
	{
		base.Init ();
		// The type is set after base.Init, so this value is the one that stays.
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		InitComponents ();
	}

    public override void OnEnter()
    {
        base.OnEnter();

    }

    public override void OnExit()
    {
        base.OnExit();
    }
		
	public override void AddListener ()
	{
		base.AddListener();


	}
	
	public override void RemoveListener ()
	{
		base.RemoveListener();

	}
	
	public override void RefreshData(object data)
	{
		base.RefreshData(data);

    }

	private void InitComponents()
	{
		
	}
}
