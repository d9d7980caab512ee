/*
 * A confirmation dialog for exchanging one mercenary's cards. It shows the mercenary's name,
 * portrait, border and owned count. RefreshData takes the mercenary id, stores it and redraws from
 * the static card data and the actor's own record. The OK button passes the same id to the heroes
 * view model and closes. Refresh and both listeners use the widgets that InitComponent fetches by
 * index from uiComponents, so Init has to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to exchange the cards of one hero (data: the mercenary id); the exchange goes through
/// HeroesViewModel.ExchangeActorMercenary.
/// </summary>
public class ExchangeHeroView : SmallDialog
{
    public const string UI_RES_NAME = "ExchangeHeroPanel";
    private UIText _okText;
    private UIText _nameText;
    private UIText _amountText;
    private Image _heroImage;
    private Image _borderImage;
    private UIButton _okButton;
    private UIButton _closeButton;
    private int _mercenaryId;

    public override void Init ()
    {
        base.Init ();
        InitComponent ();
    }

    private void InitComponent ()
    {
        _okText = this.uiComponents.texts [0] as UIText;
        _nameText = this.uiComponents.texts [1] as UIText;
        _amountText = this.uiComponents.texts [2] as UIText;
        _heroImage = this.uiComponents.images[0];
        _borderImage = this.uiComponents.images[1];
        _okButton = this.uiComponents.buttons[0] as UIButton;
        _closeButton = this.uiComponents.buttons[1] as UIButton;

        _okText.text = APIGame.LOC_TEXT("BUTTON_011");
    }

    public override void RefreshData (object data)
    {
        base.RefreshData (data);
        // The cast throws when data is not a boxed int, null included.
        _mercenaryId = (int)data;
        Refresh();
    }

    public override void AddListener ()
    {
        base.AddListener ();
        UIEventTrigger.Get(_okButton).onClick = OnOkButtonClick;
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener ()
    {
        base.RemoveListener ();
        // AddListener assigned these handlers, so they are cleared by setting them to null.
        UIEventTrigger.Get(_okButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void Refresh()
    {
        StaticalCardVO vo = StaticalCardVO.Initialize(DataHelper.GetMercenary(_mercenaryId));
        ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(_mercenaryId);
        _nameText.text = vo.GetName();
        // When the actor has no record of this mercenary the count reads x0.
        _amountText.text = "x" + (actorMercenary == null ? 0 : actorMercenary.amount);
        UIUtils.SetSprite(_heroImage, vo.GetHeaderImage());
        UIUtils.SetSprite(_borderImage, vo.GetBorderImage());
    }

    private void OnOkButtonClick(GameObject go)
    {
        APIGame.viewModelManager.heroesViewModel.ExchangeActorMercenary(_mercenaryId);
        // The dialog closes as soon as the exchange call returns, whatever it did.
        Close();
    }
}
