/*
 * A player avatar card made of a portrait, country flag, border frame and level label. The
 * UpdatePrefab overloads fill these from different sources: an Actor, a ChallengerHeadVO, a
 * RivalVO with its own or a given level, or separate Face, Title and Country objects. They differ
 * in which parts they guard against missing data. The frame is replaced only when a non-empty
 * border icon exists; otherwise it keeps its current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHeadCard : StaticalCard
{
    public UIText levelText;

    protected Image levelBG;
    protected Image flagImage;

    /// <summary>
    /// The slot order differs from StaticalCard: the flag is images[1] and the frame images[2], so
    /// the base binding is not called.
    /// </summary>
    protected override void InitComponent()
    {
        heroImage = uiComponents.images[0];
        flagImage = uiComponents.images[1];
        frameImage = uiComponents.images[2];
        levelText = uiComponents.texts[0] as UIText;
    }

    /// <summary>
    /// The only overload that tolerates a missing level label; it also skips the frame when the
    /// actor has no title.
    /// </summary>
    public void UpdatePrefab(Actor actor)
    {
        UIUtils.SetSprite(heroImage, actor.face.resource.icon);
        UIUtils.SetSprite(flagImage, actor.actorCountry.icon);

        if (levelText != null)
        {
            levelText.text = actor.actorLevel.level.ToString();
        }

        if (frameImage != null && actor.title != null && !string.IsNullOrEmpty(actor.title.resource.icon))
        {
            UIUtils.SetSprite(frameImage, actor.title.resource.icon);
        }
    }

    public void UpdatePrefab(ChallengerHeadVO headVo)
    {
        // The level is always written here, so 0 shows as "0".
        UIUtils.SetSprite(heroImage, headVo.headerImage);
        UIUtils.SetSprite(flagImage, headVo.flagImage);
        levelText.text = headVo.level.ToString();
        if (frameImage != null && !string.IsNullOrEmpty(headVo.borderImage))
        {
            UIUtils.SetSprite(frameImage, headVo.borderImage);
        }
    }

    // The head of a player who may have no level or flag (a race rival): what is missing stays blank.
    public void UpdatePrefab2(ChallengerHeadVO headVo)
    {
        UIUtils.SetSprite(heroImage, headVo.headerImage);
        UIUtils.SetSprite(flagImage, headVo.flagImage);
        levelText.text = headVo.level != 0 ? headVo.level.ToString() : string.Empty;
        if (frameImage != null && !string.IsNullOrEmpty(headVo.borderImage))
        {
            UIUtils.SetSprite(frameImage, headVo.borderImage);
        }
    }

    public void UpdatePrefab(RivalVO rivalVo)
    {
        UIUtils.SetSprite(heroImage, rivalVo.headerImage);
        UIUtils.SetSprite(flagImage, rivalVo.flagImage);
        // A level of 0 becomes an empty label, while 12 shows as "12".
        levelText.text = rivalVo.level != 0 ? rivalVo.level.ToString() : string.Empty;
        if (frameImage != null && !string.IsNullOrEmpty(rivalVo.borderImage))
        {
            UIUtils.SetSprite(frameImage, rivalVo.borderImage);
        }
    }

    public void UpdatePrefab(RivalVO rivalVo, int level)
    {
        UIUtils.SetSprite(heroImage, rivalVo.headerImage);
        UIUtils.SetSprite(flagImage, rivalVo.flagImage);
        // Uses the level passed in rather than rivalVo.level, with the same rule that 0 shows
        // blank.
        levelText.text = level != 0 ?  level.ToString() : string.Empty;
        if (frameImage != null && !string.IsNullOrEmpty(rivalVo.borderImage))
        {
            UIUtils.SetSprite(frameImage, rivalVo.borderImage);
        }
    }

    public void UpdatePrefab(Face face, Title title, int level, Country country = null)
    {
        // Each sprite is guarded, so a missing face or country leaves the previous sprite. The
        // country defaults to null, so callers that omit it leave the flag as it is.
        if (face != null && face.resource != null)
        {
            UIUtils.SetSprite(heroImage, face.resource.icon);
        }

        if (country != null && country.icon != null)
        {
            UIUtils.SetSprite(flagImage, country.icon);
        }

        if (frameImage != null && title != null && title.resource != null && !string.IsNullOrEmpty(title.resource.icon))
        {
            UIUtils.SetSprite(frameImage, title.resource.icon);
        }

        // Unlike the rival overloads, a level of 0 is shown as "0".
        levelText.text = level.ToString();
    }
}
