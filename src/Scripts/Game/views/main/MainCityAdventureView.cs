/*
 * A full-screen adventure hub with three entries: story battle, endless war and entrust. Init
 * caches buttons, labels and selection marks by index and re-sends this hub's header title
 * whenever it becomes the top of the view stack. The endless and entrust entries first check their
 * game function and show a toast if it is inactive. Otherwise they show the HUD, request a
 * dashboard from GameService and route the result to a module. Show greys out inactive entries,
 * and a PlayerPrefs flag keyed by actor id decides whether the story battle mark is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainCityAdventureView : BaseView
{
    public const string UI_RES_NAME = "MainCityAdventurePanel";
    private UIButton _battle;
    private UIButton _endless;
    private UIButton _entrust;
    private Text _battleText;
    private Text _endlessText;
    private Text _entrustText;
    private Image _battleSelected;
    private Image _endlessSelected;
    private Image _entrustSelected;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponent();
        // In this chained assignment 1.02 goes to _endless.touchedScale, then to
        // _battle.touchedScale and then into scale; _entrust keeps whatever scale it already had.
        var scale = _battle.touchedScale = _endless.touchedScale = 1.02f;

        // The handler is a lambda, so it cannot be unregistered by reference. It updates the
        // header only when the new stack top is this view.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if ((stackTopView as BaseView) == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("MAIN_CITY_011"));
            }
        });
    }

    private void InitComponent()
    {
        // Index order is the contract with the panel: buttons, texts and images 0, 1 and 2 map to
        // battle, endless and entrust in that order.
        _battle = uiComponents.buttons[0] as UIButton;
        _endless = uiComponents.buttons[1] as UIButton;
        _entrust = uiComponents.buttons[2] as UIButton;

        _battleText = uiComponents.texts[0];
        _endlessText = uiComponents.texts[1];
        _entrustText = uiComponents.texts[2];

        _battleText.text = APIGame.LOC_TEXT("MAIN_CITY_ADVENTURE_001");
        _endlessText.text = APIGame.LOC_TEXT("MAIN_CITY_ADVENTURE_002");
        _entrustText.text = APIGame.LOC_TEXT("MAIN_CITY_ADVENTURE_003");

        _battleSelected = uiComponents.images[0];
        _endlessSelected = uiComponents.images[1];
        _entrustSelected = uiComponents.images[2];
        // The endless selection mark starts hidden and no method in this class shows it again.
        _endlessSelected.gameObject.SetActive(false);
    }

    public override void AddListener()
    {
        UIEventTrigger.Get(_battle).onClick = OpenStory;
        UIEventTrigger.Get(_endless).onClick = OpenEndLessWar;
        UIEventTrigger.Get(_entrust).onClick = OpenEntrust;

    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_battle).onClick = null;
        UIEventTrigger.Get(_endless).onClick = null;
        UIEventTrigger.Get(_entrust).onClick = null;
    }


    private void OpenStory(GameObject obj)
    {
        // The story module opens first. If this actor's flag is unset, the flag is then written
        // and the one-time opened event fires.
        APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryModule_show", null);

        if (!IsOpenedStoryWindow())
        {
            PlayerPrefs.SetString(GameData.actor.id + "STORY_WINDOW_OPENED", "STORY_WINDOW_OPENED");
            APIGame.eventManager.Dispatcher(EventNotifyType.MAIN_CITY_STORY_WINDOW_OPENED, null);
        }

        // Reading the flag again here finds it set, so the battle mark is hidden after the first
        // story open.
        _battleSelected.gameObject.SetActive(!IsOpenedStoryWindow());
    }

    public void OpenEndLessWar(GameObject obj)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("endless");
        // When CheckActive is false, closeMessage is shown for 2 seconds and no request is sent.
        if (!gameFunction.CheckActive())
        {
            Toast.Show(gameFunction.closeMessage, 2f);
            return;
        }

        HUDView.Show(null);

        GameService.EndlessDashboard((response) =>
        {
            // The HUD is removed before the response is checked, so a failed response also clears
            // it.
            HUDView.Remove();

            if (GameUtil.CheckResponse(response, true))
            {

                Result<ActorEndlessDashboard> message = response.message as Result<ActorEndlessDashboard>;
                ActorEndlessDashboard actorEndlessDashboard = message.result;

                // Status 1 goes straight into combat: it notifies, stashes the view stack and
                // shows LoadingView, whose action opens the combat module with this dashboard. Any
                // other status, or a null result, opens the endless main module instead.
                if (actorEndlessDashboard != null && actorEndlessDashboard.status == 1)
                {
                    actorEndlessDashboard.Notify("ACTOR_ENDLESS_WAR_COMBAT_START", actorEndlessDashboard);

                    UnityEvent action = new UnityEvent();
                    action.AddListener(() =>
                    {
                        APIGame.moduleManager.DispaterEventToModule("CombatModule", "CombatModule_show", actorEndlessDashboard);
                        APIGame.viewManager.GetView<LoadingView>().IsCommunicationComplete = true;
                    });

                    APIGame.viewManager.Stash(null);
                    APIGame.viewManager.ShowView<LoadingView>(action); 
                }
                else
                {
                    APIGame.moduleManager.DispaterEventToModule("EndlessWarModule", "EndlessWarMainModule_show", null);
                    GameData.actor.Notify("ACTOR_ENDLESS_DASHBOARD_CHANGED", message.result);
                }
            }
        });
    }

    private void OpenEntrust(GameObject obj)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("entrust");
        if (!gameFunction.CheckActive())
        {
            Toast.Show(gameFunction.closeMessage, 2f);
            return;
        }

        HUDView.Show(null);

        GameService.EntrustTaskDashboard((response) =>
        {
            HUDView.Remove();

            if (GameUtil.CheckResponse(response, true))
            {
                    Result<ActorEntrustTaskDashboard> message = response.message as Result<ActorEntrustTaskDashboard>;
                    ActorEntrustTaskDashboard actorEntrustTaskDashboard = message.result;
                    // The dashboard is kept on GameData before the expedition module receives it.
                    GameData.actorEntrustTaskDashboard = actorEntrustTaskDashboard;
                    APIGame.moduleManager.DispaterEventToModule("StoryModule", "Expedition_show", actorEntrustTaskDashboard);
            }
        });
    }

    public override void Show()
    {
        base.Show();

        GameFunction gameFunction = DataHelper.GetGameFunction("entrust");

        // objs[2] holds the entrust entry and objs[1] the endless entry. Every MaskableGraphic
        // under each is greyed or ungreyed on each Show to match CheckActive.
        MaskableGraphic[] maskableGraphics = uiComponents.objs[2].GetComponentsInChildren<MaskableGraphic>();
        if (gameFunction.CheckActive())
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.UnGreyImage(maskableGraphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.GreyImage(maskableGraphics[i]);
            }
        }

        gameFunction = DataHelper.GetGameFunction("endless");
        maskableGraphics = uiComponents.objs[1].GetComponentsInChildren<MaskableGraphic>();
        if (gameFunction.CheckActive())
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.UnGreyImage(maskableGraphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < maskableGraphics.Length; i++)
            {
                UIUtils.GreyImage(maskableGraphics[i]);
            }
        }
    }


    public override void OnEnter()
    {
        base.OnEnter();
        // This is re-evaluated on each enter, so the battle mark stays visible until this actor's
        // story flag exists.
        _battleSelected.gameObject.SetActive(!IsOpenedStoryWindow());
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
    }

    private bool IsOpenedEndlessWindow()
    {
        var getEndless =  PlayerPrefs.GetString(GameData.actor.id + "ENDLESS_ANIMATION_SELECTED");
        return !string.IsNullOrEmpty(getEndless);
    }

    private bool IsOpenedStoryWindow()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so an actor id that has
        // never opened the story window reads as not opened.
        var getEndless = PlayerPrefs.GetString(GameData.actor.id + "STORY_WINDOW_OPENED");
        return !string.IsNullOrEmpty(getEndless);
    }


}
