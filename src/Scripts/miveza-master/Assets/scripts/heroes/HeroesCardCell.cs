/*
 * A heroes-list header row with a title, a tip, a card template and a filter dropdown. Init caches
 * the widgets from the row's UIComponents, adds HeroCard to the card template, allocates
 * five-entry arrays and hides the dropdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroesCardCell : TableViewCell
{
    #region define

    public Text titletext;
    public Image titleImage;
    public Text tipText;
    public GameObject heroesCardPrefab;
    public GameObject heroCardPrefab;
    public HeroCard[] heroCardArr;
    public HeroCardVO[] heroCardVos;

    public GameObject _dropDown;
    private DropDownView _dropDownView;

    #endregion
    public void Init(GameObject cell)
    {
        titletext = cell.GetComponent<UIComponents>().texts[0];
        tipText = cell.GetComponent<UIComponents>().texts[1];
        titleImage = cell.GetComponent<UIComponents>().images[0];
        heroesCardPrefab = cell.GetComponent<UIComponents>().objs[0];
        heroCardPrefab = heroesCardPrefab.GetComponent<UIComponents>().objs[0];
        heroCardPrefab.AddComponent<HeroCard>();
        heroCardArr = new HeroCard[5];
        heroCardVos = new HeroCardVO[5];


        _dropDown = cell.GetComponent<UIComponents>().objs[1];
        _dropDown.SetActive(false);
    }

    /// <summary>
    /// The dropdown gets five filter captions as localization keys, with filtrateType as the
    /// starting choice. An existing DropDownView is reused, so repeated calls do not stack
    /// components.
    /// </summary>
    public void InitFiltrate(int filtrateType, System.Action<int> callback)
    {

        string[] FILTRATES = new string[] {
        "HEROES_VIEW_FILTRATE_01",
        "HEROES_VIEW_FILTRATE_02",
        "HEROES_VIEW_FILTRATE_03",
        "HEROES_VIEW_FILTRATE_04",
        "HEROES_VIEW_FILTRATE_05" };
        _dropDownView = _dropDown.GetComponent<DropDownView>();
        if (_dropDownView == null)
            _dropDownView = _dropDown.AddComponent<DropDownView>();
        _dropDownView.Init(FILTRATES, filtrateType, callback, EventNotifyType.HEROES_VIEW_FILTER_SORT_CHANGE);
    }
}
