/*
 * Plays a full-screen reveal of a newly obtained hero card, driven by animator events. RefreshData
 * hides every piece, picks one of two card and door sets by the card's rarity (4 or anything else)
 * and preloads the hero model. HeroPreloadOver then fires the card's reset trigger, after which
 * animator events call ShowCard, CanClick and ShowHero or ShowOrangeHero. LoadHero builds the hero
 * model, and its first loop event runs StartSecondAnimator to fire the action triggers. A
 * background click closes the view and either opens the share view or dispatches EVENT_CLOSE.
 */
using UnityEngine;
using UnityEngine.UI;
using superFunction;
using gameObjectFactory;
using System;
using publicTools;
using superTween;
using DG.Tweening;

public class SummonHeroView : BaseView
{
    public const string UI_RES_NAME = "ChestPanel_card_effect";
    public const string EVENT_CLOSE = "eventClose";

    /// <summary>
    /// Text styles that ShowCard applies to the rarity label, one for each rarity from 1 to 4.
    /// </summary>
    public const UITextStyleType GREEN = UITextStyleType.HERO_LV_GREEN;
    public const UITextStyleType BLUE = UITextStyleType.HERO_LV_BLUE;
    public const UITextStyleType PURPLE = UITextStyleType.HERO_LV_PURPLE;
    public const UITextStyleType ORANGE = UITextStyleType.HERO_LV_ORANGE;

    private GameObject bg;
    private GameObject cardBg;
    private GameObject heroContainer;
    private Image heroImg;
    private Image heroFrame;
    private ICardVO vo;
    private RoleBase roleBase;

    private GameObject cardAnimatorGo;
    private GameObject cardAnimatorGo2;
    private Animator cardAnimator;
    private Animator cardAnimator2;
    private GameObject heroAnimatorGo;
    private Animator heroAnimator;

    private Text title;
    private Text heroName;
    private CanvasGroup cg;
    private GameObject container;

    private UIText _description;

    private UIText _rarityText;
    private Image _titleBg;
    private GameObject _greenEffect;
    private GameObject _blueEffect;
    private GameObject _purpleEffect;
    private GameObject _orangeEffect;


    private GameObject _door;
    private GameObject _door2;

    private GameObject orangeCardBg;
    private GameObject _orangeCardEffect;
    private Image orangeHeroImage;
    private Image orangeHeroFrame;

    private ScrollRect _scrollRect;

    private UIButton _upArrowsButton;
    private UIButton _downArrowsButton;

    /// <summary>
    /// Cached from the card in RefreshData; the value 4 routes every step to the second animator,
    /// door and orange image set, and any other value to the first set.
    /// </summary>
    private int heroRarity;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL_UNKNOWN;
        currentSortingOrder = 30000;
        // Components come from fixed slots in the prefab's component lists, so the prefab's slot
        // order must match these indices; objs 3 and 12 hold the two card animators, and objs 10
        // and 11 hold their doors.
        bg = uiComponents.objs[0];
        cardBg = uiComponents.objs[1];
        heroContainer = uiComponents.objs[2];

        cardAnimatorGo = uiComponents.objs[3];
        cardAnimator = cardAnimatorGo.GetComponent<Animator>();

        cardAnimatorGo2 = uiComponents.objs[12];
        orangeCardBg = uiComponents.objs[13];
        cardAnimator2 = cardAnimatorGo2.GetComponent<Animator>();

        _door = uiComponents.objs[10];
        _door2 = uiComponents.objs[11];

        _orangeCardEffect = uiComponents.objs[14];

        heroAnimatorGo = uiComponents.objs[4];
        heroAnimator = heroAnimatorGo.GetComponent<Animator>();


        heroImg = uiComponents.images[0];
        heroFrame = uiComponents.images[1];
        _titleBg = uiComponents.images[2];


        orangeHeroImage = uiComponents.images[3];
        orangeHeroFrame = uiComponents.images[4];

        cg = _titleBg.GetComponent<CanvasGroup>();
        title = uiComponents.texts[0];
        title.text = APIGame.LOC_TEXT("NEW_SUMMON_HERO");
        heroName = uiComponents.texts[1];
        _rarityText = uiComponents.texts[3] as UIText;

        container = uiComponents.objs[5];
        _purpleEffect = uiComponents.objs[6];
        _greenEffect = uiComponents.objs[7];
        _blueEffect = uiComponents.objs[8];
        _orangeEffect = uiComponents.objs[9];

        _scrollRect = uiComponents.scrollRects[0];

        _upArrowsButton = uiComponents.buttons[0] as UIButton;
        _upArrowsButton.gameObject.SetActive(false);
        _downArrowsButton = uiComponents.buttons[1] as UIButton;

        // RefreshData hides the background, so this close handler can only be reached after
        // CanClick activates it again.
        UIEventTrigger.Get(bg).onClick = Close;

        // Both card animators raise the same events, so one set of handlers serves either rarity
        // path and branches on heroRarity itself; the int these handlers receive is not used.
        SuperFunction.Instance.AddEventListener(cardAnimatorGo, "show_card", ShowCard);
        SuperFunction.Instance.AddEventListener(cardAnimatorGo2, "show_card", ShowCard);
        SuperFunction.Instance.AddEventListener(cardAnimatorGo, "can_click", CanClick);
        SuperFunction.Instance.AddEventListener(cardAnimatorGo2, "can_click", CanClick);
        SuperFunction.Instance.AddEventListener(cardAnimatorGo, "play_end", PlayEnd);
        SuperFunction.Instance.AddEventListener(cardAnimatorGo2, "play_end", PlayEnd);
        // Both hero events come from the same container; ShowHero and ShowOrangeHero each ignore
        // the event meant for the other path, so only one of them calls LoadHero.
        SuperFunction.Instance.AddEventListener(container, "show_hero", ShowHero);
        SuperFunction.Instance.AddEventListener(container, "show_orange_hero", ShowOrangeHero);

        _description = uiComponents.texts[2] as UIText;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // A bitwise OR adds the Fight layer to the front UI camera's culling mask, so repeated
        // refreshes leave it set; Close clears the same bit.
        APIGame.viewManager.FrontUICamera.cullingMask |= LayerMask.GetMask(new string[] { "Fight" });
        // Precondition: data must be an ICardVO, because the next line calls into vo directly.
        vo = data as ICardVO;
        heroRarity = vo.GetRarity();
        // Every effect, image, card set and door is reset here, so a reused view does not keep the
        // previous card's state.
        bg.SetActive(false);
        _purpleEffect.SetActive(false);
        _greenEffect.SetActive(false);
        _blueEffect.SetActive(false);
        _orangeEffect.SetActive(false);
        _orangeCardEffect.SetActive(false);
        cg.alpha = 0;
        cardBg.gameObject.SetActive(true);
        orangeCardBg.gameObject.SetActive(true);
        heroImg.gameObject.SetActive(false);
        heroFrame.gameObject.SetActive(false);
        orangeHeroImage.gameObject.SetActive(false);
        orangeHeroFrame.gameObject.SetActive(false);
        cardAnimatorGo.SetActive(false);
        cardAnimatorGo2.SetActive(false);
        _door.SetActive(false);
        _door2.SetActive(false);
        heroName.text = vo.GetName();
        UIUtils.SetSprite(heroImg, vo.GetHeaderImage());
        UIUtils.SetSprite(heroFrame, vo.GetBorderImage());

        // Both image sets get the same sprites, so either rarity path can reveal its portrait
        // without loading anything else.
        UIUtils.SetSprite(orangeHeroImage, vo.GetHeaderImage());
        UIUtils.SetSprite(orangeHeroFrame, vo.GetBorderImage());

        if (heroRarity == 4)
        {
            cardAnimatorGo2.SetActive(true);
            _door2.SetActive(true);
        }
        else
        {
            cardAnimatorGo.SetActive(true);
            _door.SetActive(true);
        }

        int mercenaryId = vo.GetId();


        // Missing mercenary data hides the description. Otherwise, escaped \n sequences in the
        // intro become real line breaks, so "a\nb" shows on two lines.
        Mercenary d = DataHelper.GetMercenary(mercenaryId);
        if (d != null)
        {
            _description.text = d.intro != string.Empty ? d.intro.Replace("\\n", "\n") : string.Empty;
        }
        else
        {
            _description.gameObject.SetActive(false);
        }

        // The model name is the header image name with every "char_" removed, so "char_knight"
        // gives "knight"; LoadHero derives the same name for the model it builds.
        var animationName = vo.GetHeaderImage();
        animationName = animationName.Replace("char_", string.Empty);
        GameObjectFactory.Instance.PreloadGameObject(animationName, HeroPreloadOver);


        // Half a second after the refresh, the absolute value of the scroll content's rect yMin is
        // used as its height. The down arrow is shown only above 120, so a yMin of -200 shows it
        // and -80 hides it.
        Action c = () =>
        {
            RectTransform rect = _scrollRect.content.GetComponent<RectTransform>();
            var height = Mathf.Abs(rect.rect.yMin);
            Log.Error(height);
            if (height > 120)
            {
                _downArrowsButton.gameObject.SetActive(true);
            }
            else
            {
                _downArrowsButton.gameObject.SetActive(false);
            }
        };
        SuperTween.Instance.DelayCall(.5F, c);
    }

    public override void AddListener()
    {
        base.AddListener();
        // The down button is wired here and cleared in RemoveListener, so it responds only while
        // the view's listeners are active.
        UIEventTrigger.Get(_downArrowsButton).onClick = OnDownButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_downArrowsButton).onClick = null;
    }

    private void OnDownButtonClick(GameObject obj)
    {
        RectTransform rect = _scrollRect.content.GetComponent<RectTransform>();
        // Each click tweens the content's anchored y to its current local y plus 50 over 0.2
        // seconds, so y 0 moves to 50.
        _scrollRect.content.DOAnchorPosY(rect.localPosition.y+50, 0.2f);
    }

    /// <summary>
    /// Called by the factory once the model preload finishes; activating the container and firing
    /// the reset triggers starts the reveal, with a different sound for each path.
    /// </summary>
    private void HeroPreloadOver()
    {
        container.SetActive(true);
        if (heroRarity == 4)
        {
            cardAnimator2.SetTrigger("reset");
            APIGame.audioManager.PlaySoundFx("chest_new_epic_card_get_1", "chest_new_epic_card_get_1", false, 0f);
        }
        else
        {
            cardAnimator.SetTrigger("reset");
            APIGame.audioManager.PlaySoundFx("chest_new_common_card_get_1", "chest_new_common_card_get_1", false, 0f);
        }
        heroAnimator.SetTrigger("reset");
    }

    public void Close(GameObject closeBtnGo = null)
    {
        // Clears the Fight bit set in RefreshData and destroys any model LoadHero built before the
        // view is popped.
        APIGame.viewManager.FrontUICamera.cullingMask &= ~LayerMask.GetMask(new string[] { "Fight" });
        container.SetActive(false);
        if (roleBase != null)
        {
            UnityEngine.Object.Destroy(roleBase.gameObject);
        }
        APIGame.viewManager.PopView();
        // When the share view opens, EVENT_CLOSE is not dispatched, so its listeners receive
        // nothing in that case.
        if(CheckShowShareDialog())
        {
            APIGame.viewManager.ShowView<ShareNewHeroView>(vo.GetId());
        }
        else
        {
            SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_CLOSE);
        }
    }

    private bool CheckShowShareDialog()
    {
        // A card rarity of 3 or higher, or a mercenary whose hidden value is 2, opens the share
        // view.
        Mercenary merc = DataHelper.GetMercenary(vo.GetId());
        if (vo.GetRarity() >= 3 || (merc != null && merc.hidden == 2))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rarity here comes from the mercenary table when an entry exists and from the card otherwise,
    /// and it only picks the effect and label. The card-to-portrait swap below still follows
    /// heroRarity from the card. Values outside 1 to 4 leave every effect off and the label
    /// unchanged.
    /// </summary>
    private void ShowCard(int _index)
    {
        var mercId=vo.GetId();
        Mercenary merc=DataHelper.GetMercenary(mercId);
        int rarity = merc != null ? merc.rarity : vo.GetRarity();

        switch (rarity)
        {
            case 1:
                _greenEffect.SetActive(true);
                _rarityText.StyleType=GREEN;
                _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_004");
                break;
            case 2:
                _blueEffect.SetActive(true);
                _rarityText.StyleType = BLUE;
                _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_005");
                break;
            case 3:
                _purpleEffect.SetActive(true);
                _rarityText.StyleType = PURPLE;
                _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_006");
                break;
            case 4:
                _orangeEffect.SetActive(true);
                _orangeCardEffect.SetActive(true);
                _rarityText.StyleType = ORANGE;
                _rarityText.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_007");
                break;
        }
        // Hides the model container until a hero event calls LoadHero, swaps the active card
        // background for its portrait and frame, and makes the title group visible.
        heroContainer.gameObject.SetActive(false);

        if (heroRarity == 4)
        {
            orangeCardBg.gameObject.SetActive(false);
            orangeHeroImage.gameObject.SetActive(true);
            orangeHeroFrame.gameObject.SetActive(true);
        }
        else
        {
            cardBg.gameObject.SetActive(false);
            heroImg.gameObject.SetActive(true);
            heroFrame.gameObject.SetActive(true);
        }

        cg.alpha = 1;
    }

    private void CanClick(int _index)
    {
        // Activating the background is what makes a click able to close the view.
        bg.SetActive(true);
    }

    private void ShowHero(int _index)
    {
        if (heroRarity == 4)
        {
            return;
        }
        LoadHero();
    }

    private void ShowOrangeHero(int _index)
    {
        if (heroRarity != 4)
        {
            return;
        }
        LoadHero();
    }

    /// <summary>
    /// Takes a RoleBase object from the factory, adding the component if it is missing, and places
    /// it at the container origin rotated 180 degrees about y with its canvas hidden. CreateRole
    /// builds the model and runs the callback once it is ready.
    /// </summary>
    private void LoadHero()
    {
        heroContainer.SetActive(true);
        GameObject heroGo = GameObjectFactory.Instance.GetGameObject("RoleBase");
        heroGo.transform.SetParent(heroContainer.transform, false);
        Component _component = heroGo.GetComponent<RoleBase>();
        if (_component == null)
        {
            _component = heroGo.AddComponent<RoleBase>();
        }
        roleBase = (RoleBase)_component;
        roleBase.ModelPos.localScale = Vector3.one;
        roleBase.ModelPos.localRotation = Quaternion.Euler(0, 180, 0);
        heroGo.transform.localPosition = Vector3.zero;
        roleBase.transform.localScale = Vector3.one;
        roleBase.canvas.gameObject.SetActive(false);
        var animationName = vo.GetHeaderImage();
        animationName = animationName.Replace("char_", string.Empty);

        Resource resource = new Resource()
        {
            animation = animationName
        };

        Action action = () =>
        {
            // A once-only listener on the model animator's loop event makes StartSecondAnimator
            // run on the first loop of the cheer animation only. The model is moved to the FontUI
            // layer before it plays.
            SuperFunction.Instance.AddOnceEventListener(heroGo.GetComponentInChildren<Animator>().gameObject, "loop", StartSecondAnimator);
            heroGo.SetLayer(LayerMask.NameToLayer("FontUI"));
            roleBase.PlayAnimationByName("cheer");
        };

        roleBase.CreateRole(resource, action);
    }

    /// <summary>
    /// Switches the model to walk and fires the action trigger on the active card animator and on
    /// the hero animator, playing the second sound for the path.
    /// </summary>
    private void StartSecondAnimator(int _index)
    {
        roleBase.PlayAnimationByName("walk");
        if (heroRarity == 4)
        {
            cardAnimator2.SetTrigger("action");
            APIGame.audioManager.PlaySoundFx("chest_new_epic_card_get_2", "chest_new_epic_card_get_2", false, 0f);
        }
        else
        {
            cardAnimator.SetTrigger("action");
            APIGame.audioManager.PlaySoundFx("chest_new_common_card_get_2", "chest_new_common_card_get_2", false, 0f);
        }
        heroAnimator.SetTrigger("action");
    }

    private void PlayEnd(int _index)
    {

    }
}
