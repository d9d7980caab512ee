/*
 * Fills a chest-reward card from a ChestCardVO. Initialize in the base class runs InitComponent
 * once, which caches the card's texts, the owned-resource panel and a progress bar added at
 * runtime. UpdatePrafab then takes one of two branches. Hero cards (cardType 1) animate the
 * upgrade progress bar and show a rarity label. Other cards show the player's current amount of
 * the resource and count it up by the reward.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChestCardDetail : CustormComponent
{
    private GameObject _ownedResource;

    #region Progress bar
    private HeroUpgradeProgressbar _progressBar;
    #endregion

    #region Status
    private UIText _prizeName;
    private UIText _cardType;
    private UIText _yourText;
    private UIText _amountText;
    #endregion

    private Image _resourceImage;

    public ChestCardDetail()
    {

    }

    protected override void InitComponent()
    {
        _prizeName = uiComponents.texts[0] as UIText;
        _cardType = uiComponents.texts[1] as UIText;
        _yourText = uiComponents.texts[2] as UIText;
        _ownedResource = uiComponents.objs[0];
        // The progress bar is added as a component at runtime, so it exists only after
        // InitComponent has run.
        _progressBar = uiComponents.objs[1].AddComponent<HeroUpgradeProgressbar>();
        _progressBar.Initialize();
        // The amount text and the resource icon belong to the owned-resource object's own
        // UIComponents, not to the card's.
        _amountText = _ownedResource.GetComponent<UIComponents>().texts[0] as UIText;
        _resourceImage = _ownedResource.GetComponent<UIComponents>().images[0];
    }

    public void UpdatePrafab(ChestCardVO chestCardVo)
    {
        var delay = 0.5f;
        if (chestCardVo.rarity == 4)
        {
            delay = 3f;
        }
        // Both panels are hidden first so that a reused card shows only the panel for the current
        // branch.
        _ownedResource.SetActive(false);
        _progressBar.gameObject.SetActive(false);
        _prizeName.text = chestCardVo.name;
        var sequence = DOTween.Sequence();
        if (chestCardVo.cardType == 1)
        {
            _progressBar.gameObject.SetActive(true);
            var actorMercenary = GameData.actor.GetActorMercenary(chestCardVo.id);
            var mercenary = DataHelper.GetMercenary(chestCardVo.id);
            _progressBar.Initialize();
            var amount = (int)chestCardVo.amount;
            UpgradeVO data;
            // Uses the player's own mercenary record when there is one and falls back to the base
            // mercenary data otherwise, so the bar starts from the player's real progress.
            if (actorMercenary != null)
            {
                data = UpgradeVO.Initialize(actorMercenary);
            }
            else
            {
                data = UpgradeVO.Initialize(mercenary);
            }
            _progressBar.AmoundChanged(data, amount, 1f);
            _yourText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + chestCardVo.level;
            // Rarity 1 to 4 maps to uncommon through legendary; any other value, including 0,
            // falls to the common label and style.
            switch (chestCardVo.rarity)
            {
                case 1:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_002");
                    _cardType.SetStyle(UITextStyleType.ChestCardRarityUncommon);
                    break;
                case 2:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_003");
                    _cardType.SetStyle(UITextStyleType.ChestCardRarityRare);
                    break;
                case 3:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_004");
                    _cardType.SetStyle(UITextStyleType.ChestCardRarityEpic);
                    break;
                case 4:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_005");
                    _cardType.SetStyle(UITextStyleType.ChestCardRarityLegendary);
                    break;
                default:
                    _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
                    _cardType.SetStyle(UITextStyleType.ChestCardRarityCommon);
                    break;
            }
        }
        else
        {
            _ownedResource.SetActive(true);
            var num = GameData.actor.GetMoney(chestCardVo.id).amount;
            // The text first shows the current balance, and MoneyChanged then counts it up from
            // there.
            _amountText.text = num.ToString();
            MoneyChanged(num, chestCardVo.amount, 1f);
            UIUtils.SetSprite(_resourceImage, chestCardVo.resource.tinyIcon, null);
            _yourText.text = APIGame.LOC_TEXT("OPEN_CHEST_006") + " " + chestCardVo.name;
            _cardType.text = APIGame.LOC_TEXT("OPEN_CHEST_001");
            _cardType.SetStyle(UITextStyleType.ChestCardRarityCommon);
        }
    }

    /// <summary>
    /// Tweens the captured local from currentNum to currentNum + addNum over time seconds and
    /// rewrites the text on each step. For example, 100 and 50 over 1 second count the text from
    /// 100 to 150.
    /// </summary>
    private void MoneyChanged(long currentNum, long addNum, float time)
    {
        DOTween.To(() => currentNum, x =>
        {
            currentNum = x;
            _amountText.text = currentNum.ToString();
        }
        , currentNum + addNum, time);
    }
    
}
