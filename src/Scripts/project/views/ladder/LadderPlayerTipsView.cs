/*
 * A tooltip card for a player in combat that shows name, guild and head. RefreshData reads an
 * ActorInfoVO from the tips data and fills the name and the guild name, or a fallback text when
 * there is no guild. It also fills the guild icon when there is one, and the head card. The level
 * is set to 0 for ladder and weekly event combats, whether live or in replay. The head icon is
 * mirrored for anyone other than the local player. OnEnter places the card through SetPosition.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderPlayerTipsView : TipsView
{
    public const string UI_RES_NAME = "LadderPlayerTipsPanel";

    private Image _bgImage;
    private Image _guildIcon;
    private UIText _playerName;
    private UIText _guildName;
    private UIText _serverName;
    private GameObject _playerHead;
    private PlayerHeadCard _playerHeadCard;

    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    private void InitComponent()
    {
        _bgImage = uiComponents.images[0];
        _guildIcon = uiComponents.images[1];
        _playerName = uiComponents.texts[0] as UIText;
        _guildName = uiComponents.texts[1] as UIText;
        _serverName = uiComponents.texts[2] as UIText;
        _playerHead = uiComponents.objs[0];
        _playerHead.AddComponent<PlayerHeadCard>();
        _playerHeadCard = _playerHead.GetComponent<PlayerHeadCard>();
        if (_playerHeadCard == null)
            _playerHeadCard = _playerHead.AddComponent<PlayerHeadCard>();
        // The head card is set up once here, before RefreshData updates it.
        _playerHeadCard.Initialize();

        // The base class's rect transform points at the background, so positioning and GetSize
        // both use the background's size.
        _rectTransform = _bgImage.rectTransform;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Without tips data the fields keep what they showed last time.
        if (_tipsData == null)
            return;

        // Both start hidden. The guild icon is shown again only if the actor has one, and the
        // server name stays hidden in this view.
        _serverName.gameObject.SetActive(false);
        _guildIcon.gameObject.SetActive(false);

        ActorInfoVO actorInfo = _tipsData.data as ActorInfoVO;

        if (actorInfo != null)
        {
            _playerName.text = actorInfo.name;
            _guildName.gameObject.SetActive(true);
            // Players without a guild get the localized fallback text in place of a guild name.
            _guildName.text = actorInfo.guild != null ? actorInfo.guild.name : APIGame.LOC_TEXT("ARENA_TEXT_44");

            if (actorInfo.GuildIcon != null)
            {
                _guildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(_guildIcon, actorInfo.GuildIcon.icon);
            }

            RivalVO rival = RivalVO.Initialize(actorInfo);

            // The level is set to 0 when the current combat type is the ladder or the weekly
            // event.
            if(SingletonBase<CombatLogic>.GetInstance().combatType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || SingletonBase<CombatLogic>.GetInstance().combatType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
            {
                rival.level = 0;
            }

            // During a replay the replayed game's type is checked too, so either check can set the
            // level to 0.
            if (SingletonBase<CombatLogic>.GetInstance().IsReplay)
            {
                if(SingletonBase<CombatLogic>.GetInstance().ReplayCombatVO().gameType == CombatConstant.COMBAT_TYPE_PVP_LADDER_BASIC || SingletonBase<CombatLogic>.GetInstance().ReplayCombatVO().gameType == CombatConstant.COMBAT_TYPE_WEEKLY_EVENT)
                {
                    rival.level = 0;
                }
            }

            _playerHeadCard.UpdatePrefab(rival);

            Image iconImage = _playerHead.GetComponent<UIComponents>().images[0];
            // Other players' icons are flipped horizontally with an x scale of -1. The local
            // player's scale is set back to 1, because the same head object is reused between
            // refreshes.
            if (rival.id != GameData.actorId)
            {
                iconImage.transform.localScale = new Vector3(-1, 1f, 1f);
            }
            else
            {
                iconImage.transform.localScale = new Vector3(1, 1f, 1f);
            }

        }
    }

    public override Vector2 GetSize()
    {
        return _bgImage.rectTransform.sizeDelta;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        SetPosition();
    }
}
