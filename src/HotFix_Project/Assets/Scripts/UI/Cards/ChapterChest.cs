/*
 * Binds a chapter chest slot's widgets and delegates model loading to a ChestAnimation added at
 * init time; campaignChest must be set before UpdateChapterChest runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using gameObjectFactory;

public class ChapterChest : CustormComponent
{
    public ChestAnimation chestAnimation;
    public Chest chestData;
    public UIText starRequre;
    public RawImage chestRawImage;
    public Image bgImage;
    public CampaignChest campaignChest{get;set;}

    protected override void InitComponent()
    {
        base .InitComponent();
        chestAnimation = uiComponents.objs[0].AddComponent<ChestAnimation>();
        starRequre = uiComponents.texts[0] as UIText;
        chestRawImage = uiComponents.objs[1].GetComponent<RawImage>();
        bgImage = uiComponents.images[0];
    }

    /// <summary>
    /// Initializes the animation component, then loads the named chest model; callBack runs once
    /// the model has been created.
    /// </summary>
    public void CreateChest(string chestName,Action callBack)
    {
        chestAnimation.Initialize();
        chestAnimation.UpdateAnimation(chestName,callBack);
    }

    public void UpdateChapterChest()
    {
        starRequre.text = campaignChest.requiredStar.ToString();
    }
}
