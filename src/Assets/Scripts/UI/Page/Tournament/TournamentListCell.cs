/*
 * Shows one tournament entry in a table row: its title, entrant count, an access-key marker and a
 * per-second countdown to its end. InitComponent must run before RefreshCell or any click, because
 * it binds the text and button references from the prefab's UIComponents. A click opens a
 * confirmation window. If the tournament has an access key, an input window then collects it.
 * Confirming sends the join request, and a successful reply is broadcast as the new tournament
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListCell : TableViewCell
{

    private UIComponents _uiComponents;
    private UIText _roomNameText;
    private UIText _roomCountText;
    private UIText _permissionText;
    private UIText _timeText;
    private Button _cellBtn;
    private TwitchTournamentVO _vo;
    
    public void InitComponent()
    {
        _uiComponents = GetComponent<UIComponents>();
        // Text slots are read by fixed index, with the entrant count at slot 2 and the access-key
        // marker at slot 1, so the prefab's UIComponents order must match.
        _roomNameText = _uiComponents.texts[0] as UIText;
        _roomCountText = _uiComponents.texts[2] as UIText;
        _permissionText = _uiComponents.texts[1] as UIText;
        _permissionText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_029");
        _timeText = _uiComponents.texts[3] as UIText;
        _cellBtn = _uiComponents.buttons[0];
        // UnityEvent.AddListener does not remove duplicates, so calling InitComponent twice on one
        // cell would run ClickSelf twice per click.
        _cellBtn.onClick.AddListener(ClickSelf);
    }

    private void ClickSelf()
    {
        UIUtils.ShowToDoWindow(APIGame.LOC_TEXT("ACTIVITY_VIEW_031"),
            APIGame.LOC_TEXT("ACTIVITY_VIEW_032"), () =>
            {
                // _vo is read only when the player confirms, so this uses whichever tournament the
                // latest RefreshCell stored.
                if (_vo.hasAccessKey)
                {
                    UIUtils.ShowHaveInputToDoWindow(APIGame.LOC_TEXT("ACTIVITY_VIEW_030"),
                        APIGame.LOC_TEXT("ARENA_TEXT_32"), result => { JoinTwitchRoom(result); });
                }
                else
                {
                    JoinTwitchRoom();
                }
            });
    }


    /// <summary>
    /// password is left null for tournaments without an access key, and the same null later decides
    /// whether a failure toast is shown.
    /// </summary>
    private void JoinTwitchRoom(string password = null)
    {
        HUDView.Show();
        GameService.PostJoinTwitchTournament(GameData.actorId, _vo.tournamentId, password,
            response =>
            {
                HUDView.Remove();
                if (GameUtil.CheckResponse(response, true))
                {
                    var joinReuslt = response.message as Result<TwitchTournamentStateUpdateVO>;
                    Game.DispatchEvent("JOIN_TWITCHTOURNAMENT_CHANGE",
                        joinReuslt.result.twitchTournamentState);
                }
                else
                {
                    // The extra toast is shown only when a key was typed in, so a failed join to
                    // an open tournament gets no message from this method beyond what
                    // CheckResponse itself does.
                    if (password != null)
                    {
                        Toast.Show(APIGame.LOC_TEXT("ACTIVITY_VIEW_027"));
                    }
                }
            });
    }
    
    public void RefreshCell(TwitchTournamentVO vo)
    {
        _vo = vo;
        _roomNameText.text = vo.title;
        _roomCountText.text = APIGame.LOC_TEXT("ACTIVITY_VIEW_028", new object[] {vo.playersEntered});
        if (vo.hasAccessKey)
        {
            _permissionText.gameObject.SetActive(true);
        }
        else
        {
            _permissionText.gameObject.SetActive(false);
        }
        
        _timeText.text = APIGame.LOC_TEXT("WELFARE_10")+ TimeUtil.FormatDdHhmmss(vo.endTime- TimeUtil.ServerMilliseconds);
        // The label is filled once right away so it is not blank before the first per-second tick.
        TickUtil.TickPerSecond(RefreshCountDownTime);
    }
    
    /// <summary>
    /// Recomputes the remaining time from the stored endTime on each tick. Once the end is reached
    /// or passed, the value is clamped to 0, the label shows zero and the tick unregisters this
    /// method.
    /// </summary>
    private void RefreshCountDownTime()
    {
        long leftTime = _vo.endTime - TimeUtil.ServerMilliseconds;
        if (leftTime <= 0)
        {
            leftTime = 0;
            TickUtil.StopPerSecondTick(RefreshCountDownTime);
        }

        _timeText.text = APIGame.LOC_TEXT("WELFARE_10") + TimeUtil.FormatDdHhmmss(leftTime);
    }
    
    
}
