/*
 * A tips-layer modal that presents a newly obtained hero. RefreshData only stores the ChestCardVO,
 * and the show runs when AddEffectToView builds a DOTween sequence. The sequence spawns a role
 * model and, once it is created, plays a cheer animation with front and back effects chosen by
 * rarity. After 2.5 seconds it swaps the model for the hero's head image. One second later it arms
 * a background click that hides the module.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using gameObjectFactory;

public class HeroBornView : BaseView
{
    public const string UI_RES_NAME = "HeroBornPanel";

    private GameObject _heroPos;
    private GameObject _heroBornEffectBackPos;
    private GameObject _heroBornEffectFontPos;
    private Image _heroHeadImage;
    private Button _clickBackground;
    private RoleBase _roleBase;
    private GameObject _roleBasePrefab;
    private ChestCardVO _chestCardVo;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;

        _heroBornEffectBackPos = uiComponents.objs[0];
        _heroBornEffectFontPos = uiComponents.objs[1];
        _heroPos = uiComponents.objs[2];
        _heroHeadImage = uiComponents.images[0];
        _clickBackground = uiComponents.buttons[0];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Any other data type is ignored, so the previously stored card stays.
        if (data is ChestCardVO)
        {
            RefreshView(data as ChestCardVO);
        }
    }

    private void RefreshView(ChestCardVO chestCardVo)
    {
        _chestCardVo = chestCardVo;
    }

    private void CreateRoleAndEffect(ChestCardVO chestCardVo)
    {
        // Any earlier model is destroyed first, so repeated runs do not pile up models under
        // _heroPos.
        DestoryRole();
        var obj = GameObjectFactory.Instance.GetGameObject("RoleBase");
        obj.transform.SetParent(_heroPos.transform, false);

        var component = obj.GetComponent<RoleBase>();
        if (component == null)
        {
            component = obj.AddComponent<RoleBase>();
        }

        _roleBase = component;
        _roleBase.ModelPos.localScale = Vector3.one;
        _roleBase.ModelPos.localRotation = Quaternion.Euler(0, 180, 0);
        obj.transform.localPosition = Vector3.zero;
        _roleBase.transform.localScale = Vector3.one;
        _roleBase.canvas.gameObject.SetActive(false);
        // The animation name is the header image name with every "char_" removed; for example,
        // char_knight becomes knight.
        var heroImage = chestCardVo.headerImage.Replace("char_", string.Empty);

        Resource resource = new Resource();
        resource.animation = heroImage;

        // The effects are deferred until CreateRole invokes complete, so they play only once the
        // model exists.
        System.Action complete = () =>
        {
            PlayHeroBornEffect(chestCardVo);
        };

        _roleBase.CreateRole(resource, complete);

    }

    private void PlayHeroBornEffect(ChestCardVO chestCardVo)
    {
        _roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_CHEER, float.NegativeInfinity);
        // This moves the model onto the FontUI layer, which is the same layer the effects below
        // use.
        TransfromUtils.SetTransforLayer(_roleBase.gameObject, "FontUI", true);
        // Existing effects are destroyed before new ones are shown, so a replay does not stack
        // them.
        if (GetUIEffect("newHeroFont") != null)
        {
            DestroyUIEffect("newHeroFont");
        }
        if (GetUIEffect("newHeroBack") != null)
        {
            DestroyUIEffect("newHeroBack");
        }
        // Rarity 0 is treated as 1. For example, rarity 3 loads ui_new_hero_3.1 for the front and
        // ui_new_hero_3 for the back.
        ShowUIEffect("newHeroFont", "ui_new_hero_" + (chestCardVo.rarity == 0 ? 1 : chestCardVo.rarity) + ".1", _heroBornEffectFontPos.transform, "ui_effect", null, "FontUI");
        ShowUIEffect("newHeroBack", "ui_new_hero_" + (chestCardVo.rarity == 0 ? 1 : chestCardVo.rarity), _heroBornEffectBackPos.transform, "ui_effect", null, "FontUI");
        UIUtils.SetSprite(_heroHeadImage, chestCardVo.headerImage);
    }

    private void DestoryRole()
    {
        if (_roleBase != null)
        {
            GameObject.Destroy(_roleBase.gameObject);
        }
    }

    private void DestoryEffect()
    {
        // The click is cleared first, so the hide request is sent at most once per armed click.
        UIEventTrigger.Get(_clickBackground).onClick = null;
        APIGame.moduleManager.DispaterEventToModule("HeroBornModule", "HeroBornModule_hide", null);
        _heroHeadImage.gameObject.SetActive(false);
    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();
        var seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            CreateRoleAndEffect(_chestCardVo);
        });
        seq.AppendInterval(2.5f);
        seq.AppendCallback(() =>
        {
            _heroHeadImage.gameObject.SetActive(true);
            DestoryRole();
        });
        seq.AppendInterval(1);
        seq.AppendCallback(() =>
        {
            // The dismiss click is armed only after 3.5 seconds in total, so the presentation
            // cannot be cut short.
            UIEventTrigger.Get(_clickBackground).onClick = (p) =>
            {
                DestoryEffect();
            };
        });
    }

    public override void AddListener()
    {
        base.AddListener();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

}
