/// <summary>
/// Opens the player info, rank list and title views, and forwards three updates to an already open
/// PlayerInfoView. The name, language and guest-binding events look the view up through GetView and
/// call into it only when it is found, so they never open the view themselves. The other show and
/// hide cases pass on or ignore the payload like the other modules.
/// </summary>
public class PlayerInfoModule : Module
{
    public PlayerInfoModule()
    { }

    public override string[] InterestEvents()
    {
        return ModuleConstants.PlayerInfoModule_events;
    }

    public override void HandleEvents(string type, object data)
    {
        switch (type)
        {
            case ModuleConstants.PlayerInfoModule_show:
                APIGame.viewManager.ShowView<PlayerInfoView>(data);
                break;
            // The braces give each case block its own scope, which lets all three cases declare a
            // local named playerInfoView.
            case ModuleConstants.PlayerInfoModule_change_name:
                {
                    PlayerInfoView playerInfoView = APIGame.viewManager.GetView<PlayerInfoView>();
                    // When the view is not open the update is dropped; nothing here queues it for
                    // a later ShowView.
                    if (playerInfoView != null)
                    {
                        playerInfoView.NameChanged();
                    }
                }
                break;
            case ModuleConstants.PlayerInfoModule_change_language:
                {
                    PlayerInfoView playerInfoView = APIGame.viewManager.GetView<PlayerInfoView>();
                    if (playerInfoView != null)
                    {
                        playerInfoView.ChangeLanguage();
                    }
                }
                break;
            case ModuleConstants.PlayerInfoModule_bind_guest:
                {
                    PlayerInfoView playerInfoView = APIGame.viewManager.GetView<PlayerInfoView>();
                    if (playerInfoView != null)
                    {
                        playerInfoView.BindGuestSuccess();
                    }
                }
                break;
            // The rank list and title views are handled by this module, so their events must be
            // sent to "PlayerInfoModule".
            case ModuleConstants.Rank_list_show:
                APIGame.viewManager.ShowView<RankListView>(data);
                break;
            case ModuleConstants.Rank_list_hide:
                APIGame.viewManager.HideView<RankListView>();
                break;
            case ModuleConstants.ChooseTitleGetNew_show:
                APIGame.viewManager.ShowView<ChooseTitleGetNewView>(data);
                break;
            case ModuleConstants.ChooseTitleGetNew_hide:
                APIGame.viewManager.HideView<ChooseTitleGetNewView>();
                break;
            case ModuleConstants.ChooseTitle_show:
                APIGame.viewManager.ShowView<ChooseTitleView>(data);
                break;
            case ModuleConstants.ChooseTitle_hide:
                APIGame.viewManager.HideView<ChooseTitleView>();
                break;
        }
        // GuildRankList_show / GuildRankList_hide are not handled: the game has no GuildRankListView (its guild rank list
        // opens through Rank_show).

        base.HandleEvents(type, data);
    }
}
