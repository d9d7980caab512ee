using System;
using System.Threading;
using UnityEngine;

// The host's part of the game, as the boot scene and the Unity player do it: the scene objects that the code finds
// by name, APIGame added to its object, and the frames of the player loop. The example and the tests both use it.
public static class Host
{
    public const float FrameTime = 1f / 30f;

    // Builds the boot scene and adds APIGame, whose Awake and Start begin the program.
    public static APIGame Boot()
    {
        // The site icons of the story map carry no SiteObj: StoryView adds and initializes one on each.
        Engine.PrefabsLack(typeof(SiteObj));
        // The hero cards of the ladder's and the mine's teams carry no FormationCard: their views add and initialize one.
        Engine.PrefabsLack(typeof(FormationCard));
        // Nor do the shop's offer cells: ShopTotalView adds and initializes the cell script of each offer.
        foreach (Type cell in new[] { typeof(ShopPromotionCard), typeof(ShopPromotionChest), typeof(ShopPromotionReelectChest),
            typeof(ShopPromotionOneOfTwoChest), typeof(ShopPromotionLuckyChest), typeof(ShopPromotionRepeatableChest),
            typeof(LuckyBagCell), typeof(LotteryShopCell) })
        {
            Engine.PrefabsLack(cell);
        }
        // Nor do the emotion panel's animations and phrases: EmotionView adds and initializes the item script of each.
        Engine.PrefabsLack(typeof(EmotionAnimationItem));
        Engine.PrefabsLack(typeof(EmotionPhraseItem));
        Camera frontCamera = new GameObject("FrontUICamera").AddComponent<Camera>();
        new GameObject("BackUICamera").AddComponent<Camera>();
        new GameObject("BackSceneCamera").AddComponent<Camera>();
        Canvas front = new GameObject("FrontUICanvas", typeof(RectTransform)).AddComponent<Canvas>();
        front.worldCamera = frontCamera;
        front.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        front.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
        new GameObject("ClickMask", typeof(RectTransform)).AddComponent<ClickMask>();
        new GameObject("BackUICanvas", typeof(RectTransform)).AddComponent<Canvas>();
        new GameObject("GameNotificationContainer", typeof(RectTransform));
        HexMap fight = new GameObject("FightContainer").AddComponent<HexMap>();
        new GameObject("FightMap").transform.SetParent(fight.transform, false);
        // The fight camera looks down on the battle board (the plane of FightMap's cells) from above its middle.
        Camera fightCamera = new GameObject("FightCamera").AddComponent<Camera>();
        fightCamera.transform.position = new Vector3(5f, 10f, 2.4f);
        fightCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        return new GameObject("APIGame").AddComponent<APIGame>();
    }

    // Runs frames until done() holds or maxFrames have run; the network answers arrive between frames.
    public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
            {
                return true;
            }
            Engine.RunFrame(FrameTime);
            Thread.Sleep(1);
        }
        return done();
    }
}
