/*
 * A table cell that shows one donation record: the donor's name, the amount, the hero icon and
 * rarity frame, and the time since the donation. InitComponent binds the widgets by index and must
 * run once before RefreshCell; the hero widgets come from the nested UIComponents on the award
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildDonationCell : TableViewCell
{
    private UIComponents _uiComponents;
    private UIText _playerNameText;
    private UIText _donatesText;
    private UIText _timeText;
    private GameObject _awardHero;
    private UIText _numText;
    private Image _heroImage;
    private Image _frameImage;


    private GuildViewModel _guildViewModel;

    public GuildDonationCell(){}

    public void InitComponent()
    {
        _uiComponents = GetComponent<UIComponents>();
        _playerNameText = _uiComponents.texts[0] as UIText;
        _donatesText = _uiComponents.texts[1] as UIText;
        _timeText = _uiComponents.texts[2] as UIText;
        _awardHero = _uiComponents.objs[0];

        UIComponents uiComponents = _awardHero.GetComponent<UIComponents>();
        _numText = uiComponents.texts[0] as UIText;
        _heroImage = uiComponents.images[0];
        _frameImage = uiComponents.images[1];
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
        _donatesText.text = APIGame.LOC_TEXT("GUILD_DONATION_DONATE");
    }

    public void RefreshCell(ActorGuildDonationRecord record)
    {
        // The mercenary is looked up from the current player's own donation request, not from the
        // record. If there is no request, the cell is not updated and keeps whatever it showed
        // before.
        ActorGuildDonationRequest request = _guildViewModel.GetDonationRequest(GameData.actor.id);
        if (request != null)
        {
            _playerNameText.text = _guildViewModel.GetNameByMemberId(record.actorId);
            _numText.text = string.Format("X {0}", record.amount);

            Mercenary mercenary = DataHelper.GetMercenary(request.mercenaryId);
            UIUtils.SetSprite(_heroImage, mercenary.resource.icon);
            // The frame sprite name is built from the rarity value, so rarity 3 gives
            // "hero_card_border_3".
            UIUtils.SetSprite(_frameImage, string.Format("hero_card_border_{0}", mercenary.rarity));
            // Elapsed time is server time minus donateTime, both in milliseconds, formatted by
            // TimeUtil.
            _timeText.text = TimeUtil.Format(TimeUtil.ServerMilliseconds - record.donateTime);
        }
    }

    /// <summary>
    /// Row height is stored in the LayoutElement's minHeight, so the cell's object must carry a
    /// LayoutElement.
    /// </summary>
    public float height
    {
        get
        {
            return GetComponent<LayoutElement>().minHeight;
        }
        set
        {
            GetComponent<LayoutElement>().minHeight = value;
        }
    }

}
