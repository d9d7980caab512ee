/*
 * Tooltip for a hero card drop. RefreshData reads a CardAmountVO from the tips data and shows its
 * name coloured by rarity, plus either an upgrade progress bar or an uncollected message. Sizing
 * goes through the background image: its rect transform is given to the base class and its size is
 * returned by GetSize, before OnEnter positions the tip.
 */
using Assets.Scripts.game.views.vo;
using UnityEngine.UI;
using UnityEngine;

public class DroppingTipsView : TipsView
{
    public const string UI_RES_NAME = "DroppingTipsPanel";

    private UIText _tipsName;
    private UnityEngine.UI.Image _bgImage;
    private UIText _tipsUncollectedText;

    private GameObject _barGO;

    private HeroUpgradeProgressbar _progressbar;

    public DroppingTipsView() { }

    public override void Init()
    {
        base.Init();

        InitComponent();

		this._tipsName.text = APIGame.LOC_TEXT("SITE_TEXT_08");
    }

    private void InitComponent()
    {
        _tipsName = uiComponents.texts[0] as UIText;
        _bgImage = uiComponents.images[0];
        _barGO = uiComponents.objs[0];
        _tipsUncollectedText = uiComponents.texts[1] as UIText;

        // The progress bar component is attached to the bar object at runtime and initialized once
        // here.
        _progressbar = _barGO.AddComponent<HeroUpgradeProgressbar>();
        _progressbar.Initialize();
        
        _rectTransform = _bgImage.rectTransform;
    }

    public override void  RefreshData(object data)
    {
        base.RefreshData(data);
        if (this._tipsData == null)
        {
            return;
        }
        CardAmountVO heroMapCard = this._tipsData.data as CardAmountVO;
        if (heroMapCard != null)
        {
			_tipsName.text =  heroMapCard.name;
            // Rarity 1 is green, rarity 2 is blue, and every other value is purple with an
            // outline.
            _tipsName.SetStyle(heroMapCard.rarity == 1 ? UITextStyleType.TIP_D5_24_GREEN : heroMapCard.rarity == 2 ? UITextStyleType.TIP_D5_24_BLUE : UITextStyleType.TIP_D5_24_PURPLE_OUTLINE);

            // Cards with upgrade data show the progress bar; cards without it show the uncollected
            // text instead.
            if (heroMapCard.upgradeVo != null)
            {
                this._barGO.SetActive(true);
                this._tipsUncollectedText.gameObject.SetActive(false);
                _progressbar.UpdatePrafab(heroMapCard.upgradeVo);
            }
            else
            {
                this._barGO.SetActive(false);
                this._tipsUncollectedText.gameObject.SetActive(true);
                this._tipsUncollectedText.text = APIGame.LOC_TEXT("SITE_TEXT_10");

            }
        }
        else
        {
            Log.Debug("error !");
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
