/*
 * Binds a hero card's UIComponents slots to fields once, then redraws them from a HeroCardVO on
 * each Refresh. A null VO hides the card. A collected hero gets rarity-styled level text, icon,
 * frame, attack type and an upgrade bar. An uncollected one gets a grey material, the default
 * border, an icon chosen by its hidden flag, and an unlock hint when the actor's level is too low.
 * SetHeroCardProgressBar colours the bar and arrow by whether the owned amount reaches the
 * upgrade's consume count, and it shows the arrow effect only when gold also covers the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroCard : ActiveCard
{
    public Text amountText;
    public Image rateImage;
    public Image levelUpImage;
    public Slider progressBar;
    public Text newText;
    public Image newImage;
    public GameObject upArroweffectPos;
    public UIText unlockText;
    public UIText unlockLevel;

    /// <summary>
    /// Requires texts[0..1], images[0..5] and sliders[0]. The optional new-marker, arrow-effect and
    /// unlock slots stay null when their arrays are too short.
    /// </summary>
    protected override void InitComponent ()
    {
        levelText = uiComponents.texts [0] as UIText;
        amountText = uiComponents.texts [1];
        heroImage = uiComponents.images [0];
        frameImage = uiComponents.images [1];
        levelBG = uiComponents.images [2];
        attackTypeImage = uiComponents.images [3];
        rateImage = uiComponents.images [4];
        levelUpImage = uiComponents.images [5];
        progressBar = uiComponents.sliders [0];
        newText = uiComponents.texts.Length <= 2 ? null : uiComponents.texts [2];
        newImage = uiComponents.images.Length <= 6 ? null : uiComponents.images [6];
        upArroweffectPos = uiComponents.objs.Length <= 0 ? null : uiComponents.objs [0];
        // The unlock pair is bound only with five or more texts, and its label is localized once
        // here. A non-UIText entry becomes null through the as cast, and Refresh checks for that.
        if (uiComponents.texts.Length >= 5) {
            unlockText = uiComponents.texts [3] as UIText;
            unlockText.text = APIGame.LOC_TEXT ("HEROES_VIEW_008");
            unlockLevel = uiComponents.texts [4] as UIText;
        }
    }

    public void Refresh (HeroCardVO data)
    {
        if (data == null) {
            gameObject.SetActive (false);
            return;
        }

        gameObject.SetActive (true);
        levelBG.gameObject.SetActive (data.isCollected);
        attackTypeImage.gameObject.SetActive (data.isCollected);
        rateImage.gameObject.SetActive (data.isCollected);
        levelUpImage.gameObject.SetActive (data.isCollected);
        // Hides the unlock labels on every refresh, and only the uncollected branch turns them
        // back on, so a reused card cannot keep a stale hint.
        if (unlockText != null && unlockLevel != null) {
            unlockText.gameObject.SetActive (false);
            unlockLevel.gameObject.SetActive (false);
        }
        if (!data.isCollected) {
            heroImage.material = APIGame.uiDefaultGreyMaterial;
        } else {
            heroImage.material = APIGame.uiDefaultMaterial;
        }
        if (data.isCollected) {
            // The bool cast uses Unity's object conversion, which is false for null or destroyed
            // objects.
            if ((bool)newImage)
                newImage.gameObject.SetActive (data.isNew);
            // A rarity outside these four values keeps whatever style the text already had.
            if (data.rarity == (int)MercenaryRarity.COMMON) {
                levelText.SetStyle (UITextStyleType.MercenaryLevelCommon);
            } else if (data.rarity == (int)MercenaryRarity.GOOD) {
                levelText.SetStyle (UITextStyleType.MercenaryLevelGood);
            } else if (data.rarity == (int)MercenaryRarity.RARE) {
                levelText.SetStyle (UITextStyleType.MercenaryLevelRare);
            } else if (data.rarity == (int)MercenaryRarity.LEGEND) {
                levelText.SetStyle (UITextStyleType.MercenaryLevelLegend);
            }
            levelText.text = APIGame.LOC_TEXT ("HEROES_VIEW_006") + " " + data.level;
            data.SetIcon (heroImage);
            UIUtils.SetSprite (frameImage, data.borderImage);
            UIUtils.SetSprite (levelBG, "hero_level_bg_0");
            UIUtils.SetSprite (attackTypeImage, data.attackTypeImage);
            SetHeroCardProgressBar (data);
        } else {
            if ((bool)newImage)
                newImage.gameObject.SetActive (false);
            UIUtils.SetSprite (frameImage, "hero_card_border_0");
            // Hidden 1 shows the unknown head and 0 or 2 shows the real icon. Any other value
            // leaves the previous sprite.
            if (data.hidden == 1) {
                UIUtils.SetSprite (heroImage, "unknow_hero_head");
            } else if (data.hidden == 0 || data.hidden == 2) {
                data.SetIcon (heroImage);
            }
            // Example: minActorLevel 10, actor level 8 and hidden 0 show the hint with 10. Hidden
            // 2 never shows it.
            if (unlockText != null && unlockLevel != null && data.minActorLevel > GameData.actor.level && data.hidden != 2) {
                unlockText.gameObject.SetActive (true);
                unlockLevel.gameObject.SetActive (true);
                unlockLevel.text = APIGame.LOC_TEXT ("HEROES_VIEW_009", data.minActorLevel);
            }
        }
    }

    private void SetHeroCardProgressBar (HeroCardVO vo)
    {
        // Reset first so the effect appears only when this call's conditions hold.
        if ((bool)upArroweffectPos)
            upArroweffectPos.gameObject.SetActive (false);
        if (vo.upgradeRequired != null) {
            progressBar.maxValue = vo.upgradeRequired.consume;
            progressBar.value = vo.amount;
            amountText.text = string.Format ("{0}/{1}", vo.amount, vo.upgradeRequired.consume);
            // Example: consume 20 and amount 12 give "12/20" with the _3 sprites. An amount of 20
            // or more switches to the _2 sprites and shows the effect if gold is at least the
            // cost.
            if (vo.amount < vo.upgradeRequired.consume) {
                UIUtils.SetSprite (progressBar.fillRect.GetComponent<Image> (), "progress_1_3");
                UIUtils.SetSprite (levelUpImage, "icon_up_3");
            } else {
                Money gold = GameData.actor.GetMoney ((int)MoneyType.GOLD);
                if ((bool)upArroweffectPos && gold.amount >= vo.upgradeRequired.cost.amount)
                    upArroweffectPos.gameObject.SetActive (true);
                UIUtils.SetSprite (progressBar.fillRect.GetComponent<Image> (), "progress_1_2");
                UIUtils.SetSprite (levelUpImage, "icon_up_2");
            }
        } else {
            // With no next upgrade, the bar is drawn full at 1/1 and the text pairs the amount
            // with a localized label.
            progressBar.maxValue = 1;
            progressBar.value = 1;
            amountText.text = string.Format ("{0}/{1}", vo.amount, APIGame.LOC_TEXT ("HEROES_VIEW_003"));
            // Refresh reactivates this image the next time the hero is refreshed as collected.
            levelUpImage.gameObject.SetActive (false);
            UIUtils.SetSprite (progressBar.fillRect.GetComponent<Image> (), "progress_1_1");
        }
    }
}
