/*
 * Arena history panel built on HistoryView, adding its resource name and component and label
 * setup.
 */
using UnityEngine;

/**
 * desc: 竞技场历史视图
 */
public class ArenaHistoryView : HistoryView
{
	public const string UI_RES_NAME = "ArenaHistoryPanel";

	public ArenaHistoryView () : base ()
	{
	}

	public override void Init ()
	{
		base.Init ();
        InitCompnent();
        InitStaticalLabels();
	}
}
