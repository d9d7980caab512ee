/*
 * Shows a dialog for one game function, named by the string code passed to RefreshData, with its
 * unlock message, description and resource icon, and on confirm leaves combat and jumps to that
 * function. Init binds the two buttons and caches the text and image slots. RefreshData must run
 * before Click, because it stores the code that Click switches on. Click first tears down combat
 * and the view stack, then opens the destination either directly or, for the entrust, mine and
 * ladder codes, after a server dashboard request whose callback decides what is shown. The ladder
 * pretest case also sets a shared pretest flag, which its failure paths turn back off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GotoGuildView : MiddleDialog
{
    public const string UI_RES_NAME = "GotoGuildPanel";

    private Text title;
    private Text desc;

    private Image icon;
    /// <summary>
    /// Function code set by RefreshData and read by Click to pick the destination. If it matches no
    /// switch case, Click only performs the common teardown.
    /// </summary>
    string code;

    public GotoGuildView() : base()
    {
    }

    public override void Init()
    {
        base.Init();

        UIComponents content = GetComponent<UIComponents>();

        // The close button and Click both call base.Close directly, because the Close override on
        // this class does nothing.
        UIEventTrigger.Get(content.buttons[0]).onClick = base.Close;
        UIEventTrigger.Get(content.buttons[1]).onClick = Click;

        // Texts 0, 3 and 4 are fixed localized labels set once here. Texts 1 and 2 are kept as
        // title and desc and are filled for each function in RefreshData.
        content.texts[0].text = APIGame.LOC_TEXT("SITE_TIP_000");
        content.texts[3].text = APIGame.LOC_TEXT("BASIC_TEACHING_013");
        content.texts[4].text = APIGame.LOC_TEXT("BASIC_TEACHING_012");

        title = content.texts[1];
        desc = content.texts[2];
        icon = content.images[0];
    }

    /// <summary>
    /// Empty override, so a call to Close on this view through its own type has no effect. Closing
    /// happens through base.Close.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {
    }

    public override void RefreshData(object _data)
    {
        base.RefreshData(_data);

        // The data must be a string function code, since a non-string value throws at this cast.
        // The code drives both the text lookup here and the later navigation.
        code = (string)_data;
        GameFunction gameFunc = DataHelper.GetGameFunction(code);

        title.text = gameFunc.unlockMessage;
        desc.text = gameFunc.description;

        // The icon comes from the function's resource entry, found by its resourceCode, not from
        // the function record itself.
        Resource resource = DataHelper.GetResource(gameFunc.resourceCode);
        UIUtils.SetSprite(icon, resource.icon);
    }


    void Click(GameObject _go)
    {

        // Teardown runs before any navigation, in this order: close the dialog, end the current
        // combat, hide the combat and report modules, then pop every view. The destination
        // therefore opens on an empty view stack.
        base.Close();

        SingletonBase<CombatLogic>.GetInstance().EndCombat();
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_hide");
        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_Report_hide");
        APIGame.viewManager.PopAllView();

        // An unknown code matches no case, so the teardown is done and nothing is opened.
        switch (code)
        {
            case "task":
                APIGame.viewModelManager.taskViewModel.OpenTaskView(true);
                break;

            case "entrust":
            case "entrust_worker_2":
            case "entrust_worker_3":
                HUDView.Show();
                // The loading overlay shown just before the request is removed first in the
                // callback, so it goes away on failure as well as on success.
                GameService.EntrustTaskDashboard(delegate (ServiceResponse response)
                {
                    HUDView.Remove();

                    if (GameUtil.CheckResponse(response, true))
                    {
                        Result<ActorEntrustTaskDashboard> data = response.message as Result<ActorEntrustTaskDashboard>;
                        ActorEntrustTaskDashboard entrustTaskDashboard = data.result;

                        // The dashboard is cached in GameData before the expedition view is shown
                        // with it.
                        GameData.actorEntrustTaskDashboard = entrustTaskDashboard;

                        APIGame.moduleManager.DispaterEventToModule("StoryModule", "Expedition_show", entrustTaskDashboard);
                    }
                });
                break;

            case "shop":
                GameUtil.OpenShop(-1, true);
                break;


            case "challenge":
                APIGame.moduleManager.DispaterEventToModule("TrainingGroundsModule", "TrainingGroundsModule_advance_show");
                break;


            case "endless":
                APIGame.viewModelManager.endlessWarModel.OpenEndlessWar(true);
                break;

            case "guild":
                APIGame.viewModelManager.guildViewModel.OpenGuild(true);
                break;

            case "mine":
                HUDView.Show();
                GameService.MineDashboard(delegate (ServiceResponse response)
                {
                    HUDView.Remove();

                    if (GameUtil.CheckResponse(response, true))
                    {
                        Result<ActorSegPvpDashboard> data = response.message as Result<ActorSegPvpDashboard>;
                        ActorSegPvpDashboard segPvpDashboard = data.result;

                        // The arena module is shown first, and then the dashboard notification is
                        // raised with the fresh data.
                        APIGame.moduleManager.DispaterEventToModule("ArenaModule", "MineArena_show");

                        segPvpDashboard.Notify("seg_dashboard_changed", segPvpDashboard);
                    }
                });
                break;

            case "arena":
                HUDView.Show();
                GameService.PvpLadderDashboard(delegate (ServiceResponse response)
                {
                    HUDView.Remove();

                    // CheckResponse receives false here, unlike the entrust and mine requests,
                    // which pass true.
                    if (GameUtil.CheckResponse(response, false))
                    {
                        Result<ActorPvpLadderDashboard> data = response.message as Result<ActorPvpLadderDashboard>;
                        ActorPvpLadderDashboard pvpLadderDashboard = data.result;

                        // A status of -1 shows a toast and returns early, so the ladder module is
                        // not opened.
                        if (pvpLadderDashboard.status == -1)
                        {
                            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
                            return;
                        }

                        pvpLadderDashboard.Notify("ladder_dashboard_changed", pvpLadderDashboard);

                        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivated_show");
                    }
                    else
                    {
                        // On failure, only error code 9003 produces the toast. Other error codes
                        // add nothing here.
                        if (response.error.errorCode == 9003)
                        {
                            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_35"), 2f);
                        }
                    }
                });
                break;

            case "trial":
                GameUtil.OpenTrialTower();
                break;

            case "arena_test":
                // Pretest mode is switched on in three places before the request is sent: the
                // flag, the data helper and the combat bridge. Each failure branch below turns all
                // three off again, in the same order. A successful response leaves them on.
                LadderUtils.PRETEST = true;
                DataHelper.SetPretestMode(LadderUtils.PRETEST);
                CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);

                HUDView.Show();
                GameService.PvpLadderDashboard(delegate (ServiceResponse response)
                {
                    HUDView.Remove();

                    if (GameUtil.CheckResponse(response, false))
                    {
                        Result<ActorPvpLadderDashboard> data = response.message as Result<ActorPvpLadderDashboard>;
                        ActorPvpLadderDashboard pvpLadderDashboard = data.result;

                        if (pvpLadderDashboard.status == -1)
                        {
                            LadderUtils.PRETEST = false;
                            DataHelper.SetPretestMode(LadderUtils.PRETEST);
                            CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);

                            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_54"), 2f);
                            return;
                        }

                        pvpLadderDashboard.Notify("ladder_dashboard_changed", pvpLadderDashboard);

                        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderActivatedPreTest_show");
                    }
                    else
                    {
                        LadderUtils.PRETEST = false;
                        DataHelper.SetPretestMode(LadderUtils.PRETEST);
                        CombatBridge.GetInstance().ChangeCombatMode(LadderUtils.PRETEST);

                        // Both 9003 and 6214 show the pretest toast. Pretest has already been
                        // reset for any error code.
                        if (response.error.errorCode == 9003 || response.error.errorCode == 6214)
                        {
                            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_54"), 2f);
                        }
                    }
                });
                break;
        }
    }
}
