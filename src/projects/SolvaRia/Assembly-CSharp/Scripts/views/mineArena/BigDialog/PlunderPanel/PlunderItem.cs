/*
 * MonoBehaviour that shows one plunder target in the mine arena and passes a button press to the
 * parent view. Init must be called first with the object holding its UIComponents. It resolves the
 * widgets by index, including face, flag, frame and level inside the player head's component, and
 * sets the two fixed captions. UpdateComponent then stores the parent view and both state objects
 * and fills the widgets from the opponent's state. The plunder button hands that opponent state to
 * MineArenaView.PlunderOpponent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlunderItem : MonoBehaviour
{
    private MineArenaView parentView;
    private ActorSegPvpStateVO mineStateVo;
    private ActorSegPvpStateVO opponentstateVo;
    private UIButton _plunderButton;
    private UIText _playerName;
    private UIText _guildName;
    private UIText _plunderText;
    private UIText _plunderCount;
    private UIText _layerNum;
    private UIText _layerText;
    private Image _guildIcon;
    
    private GameObject _playerHead;
    private Image _headImage;
    private Image _flagImage;
    private Image _headFrame;
    private UIText _playerLevelText;

    public PlunderItem()
    {
    }

    public void Init(GameObject obj)
    {
        UIComponents components = obj.GetComponent<UIComponents>();
        _plunderButton = components.buttons[0] as UIButton;
        _playerName = components.texts[0] as UIText;
        _guildName = components.texts[1] as UIText;
        _plunderText = components.texts[2] as UIText;
        _plunderCount = components.texts[3] as UIText;
        _layerNum = components.texts[4] as UIText;
        _layerText = components.texts[5] as UIText;
        _guildIcon = components.images[0];
        _playerHead = components.objs[0];
        // Face, flag, frame and level come from the nested UIComponents on the player head, not
        // from the item's own component.
        UIComponents subComponents = _playerHead.GetComponent<UIComponents>();
        _headImage = subComponents.images[0];
        _flagImage = subComponents.images[1];
        _headFrame = subComponents.images[2];
        _playerLevelText = subComponents.texts[0] as UIText;
        _plunderText.text = APIGame.LOC_TEXT("MINE_ARENA_007");
        _layerText.text = APIGame.LOC_TEXT("MINE_ARENA_008");
    }

    public void UpdateComponent(ActorSegPvpStateVO mVo, ActorSegPvpStateVO pVo, MineArenaView _parentView)
    {
        parentView = _parentView;
        mineStateVo = mVo;
        opponentstateVo = pVo;
        // Reassigned on every update with =, so repeated updates replace the handler instead of
        // adding calls.
        UIEventTrigger.Get(_plunderButton).onClick = OnPlunderButtonClick;
        _playerName.text = opponentstateVo.actor.name;
        // The robbable amount and the floor are shown as raw numbers through ToString.
        _plunderCount.text = opponentstateVo.canRobResource.ToString();
        _layerNum.text = opponentstateVo.floor.ToString();
        // A guildIcon that is null, empty or "0" counts as no guild: the icon hides and the
        // fallback name shows.
        if (string.IsNullOrEmpty(opponentstateVo.actor.guildIcon) || "0".Equals(opponentstateVo.actor.guildIcon))
        {
            _guildIcon.gameObject.SetActive(false);
            _guildName.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
        }
        else
        {
            _guildIcon.gameObject.SetActive(true);
            UIUtils.SetSprite(_guildIcon, opponentstateVo.actor.GuildIcon.icon);
            _guildName.text = opponentstateVo.actor.guildName;
        }
        UIUtils.SetSprite(_headImage, opponentstateVo.actor.actorFace.resource.icon);
        UIUtils.SetSprite(_flagImage, opponentstateVo.actor.actorCountry.icon);
        UIUtils.SetSprite(_headFrame, opponentstateVo.actor.actorTitle.resource.icon);
        _playerLevelText.text = opponentstateVo.actor.level.ToString();
    }

    /// <summary>
    /// Relies on UpdateComponent having run, since parentView and opponentstateVo are set only
    /// there.
    /// </summary>
    private void OnPlunderButtonClick(GameObject obj)
    {
        parentView.PlunderOpponent(opponentstateVo);
    }
}
