/*
 * A row of up to five hero slots for the expedition formation screen, plus the slot component
 * itself. ExpeditionFormationCell adds an ExpeditionFormationItem to its template object and sets
 * up five-entry arrays for slot items and hero data. ExpeditionFormationItem caches its widgets in
 * InitComponent, shows a HeroCardVO through Refresh, and toggles the selection mark through
 * SetSelect. Both of those end in ImageColorChange, which greys or whitens the slot's images.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionFormationCell : TableViewCell {

    #region define

    private UIComponents _uicomponents;
    public GameObject formationItem;
    public ExpeditionFormationItem[] expeditionFormationItem;

    public HeroCardVO[] heroCardVos;
    private ExpeditionFormationView _expeditionFormationView;
    #endregion


    public void Initialize(GameObject go, ExpeditionFormationView expeditionFormationView)
    {
        _uicomponents = go.GetComponent<UIComponents>();
        this._expeditionFormationView = expeditionFormationView;
        InitComponets();
    }

    /// <summary>
    /// The template gets the slot component here; both arrays are sized for five slots and start
    /// with null entries.
    /// </summary>
    private void InitComponets()
    {
        // init objs
        formationItem = _uicomponents.objs[0];
        formationItem.AddComponent<ExpeditionFormationItem>();
        expeditionFormationItem = new ExpeditionFormationItem[5];
        // heroCardVos
        heroCardVos = new HeroCardVO[5];
    }
}

public class ExpeditionFormationItem : MonoBehaviour {
    #region define
    public UIText levelText;
    public UIText entrustText;
    public Image heroImage;
    public Image frameImage;
    public Image levelBG;
    public Image attackTypeImage;
    public Image isSelectedImage;
    public HeroCardVO heroCardVo;
    #endregion
    /// <summary>
    /// Must run before Refresh or SetSelect, which use the fields set here. The selection mark and
    /// entrust label start hidden, so the first colour pass gives white.
    /// </summary>
    public void InitComponent()
    {
        var uiComponents = this.GetComponent<UIComponents>();
        levelText = uiComponents.texts[0] as UIText;
        entrustText = uiComponents.texts[1] as UIText;
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
        levelBG = uiComponents.images[2];
        attackTypeImage = uiComponents.images[3];
        isSelectedImage = uiComponents.images[4];
        isSelectedImage.gameObject.SetActive(false);
        entrustText.gameObject.SetActive(false);
        entrustText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_024");
        ImageColorChange();
    }

    /// <summary>
    /// A null hero hides the slot. Otherwise the slot object is renamed after the hero, and the
    /// selection and entrust overlays follow the hero's flags before recolouring.
    /// </summary>
    public void Refresh(HeroCardVO data)
    {
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        heroCardVo = data;
        this.gameObject.name = data.name;
        gameObject.SetActive(true);
        levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + data.level;
        data.SetIcon(heroImage);
        UIUtils.SetSprite(frameImage, data.borderImage);
        UIUtils.SetSprite(levelBG, data.levelBGImage);
        UIUtils.SetSprite(attackTypeImage, data.attackTypeImage);
        isSelectedImage.gameObject.SetActive(data.isSelected);
        entrustText.gameObject.SetActive(data.isEntrust);
        ImageColorChange();
    }

    public void SetSelect(bool active)
    {
        isSelectedImage.gameObject.SetActive(active);
        ImageColorChange();
    }

    /// <summary>
    /// Grey when the selection mark or entrust label is active, or when a bound hero has isTag
    /// false; white otherwise, including before any hero is bound. The overlays' activeSelf is
    /// read, so they must be set before this runs.
    /// </summary>
    public void ImageColorChange()
    {
        Color newColor;
        if (isSelectedImage.gameObject.activeSelf || entrustText.gameObject.activeSelf ||(heroCardVo!=null && heroCardVo.isTag == false))
        {
            newColor = Color.gray;
        }
        else
        {
            newColor = Color.white;
        }
        heroImage.color = newColor;
        frameImage.color = newColor;
        levelBG.color = newColor;
        attackTypeImage.color = newColor;
    }
}
