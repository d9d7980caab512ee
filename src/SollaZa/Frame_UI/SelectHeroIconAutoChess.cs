/*
 * Hero icon for a hex board that shows a BattleCardVO's portrait, frame, level badge, tag text and
 * highlight effects. Initialize resolves UIComponents and caches its images, text and effect
 * objects by index. UpdateIcon then copies card data into them and derives the disabled overlay
 * and the clickable state. Other methods move the card's board coordinates, mirror the portrait
 * for the defending side and scale the whole icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectHeroIconAutoChess : MonoBehaviour
{
	private UIComponents _uiComponents;
	private Image _headImg;
	private Image _frameImg;
	private Image _levelImg;
    private Image _disable;
    private UIText _heroTagText;

    public BattleCardVO heroCardVo;
	public Vector2 hexPos;
	public HexCellSlot oldHexCell;
    private GameObject _blueEffect;
    private GameObject _greenEffect;

    /// <summary>
    /// Set only by UpdateProposalStatus: true for statuses 1 and 2, false otherwise.
    /// </summary>
    public bool _canClick = false;

    public bool defender;

    public void Initialize()
    {
        if (_uiComponents == null)
        {
            _uiComponents = GetComponent<UIComponents>();
        }
        InitComponent();
    }

    private void InitComponent()
    {
        _headImg = _uiComponents.images[0];
        _frameImg = _uiComponents.images[1];
        _levelImg = _uiComponents.images[2];
        _disable = _uiComponents.images[3];
        _heroTagText = _uiComponents.texts[0] as UIText;

        _blueEffect = _uiComponents.objs[0];
        _greenEffect = _uiComponents.objs[1];
    }

    public void UpdateIcon(BattleCardVO heroCardVo)
    {
        this.heroCardVo = heroCardVo;
 
        // Requires Initialize to have run first and a card whose mahjongCard is set, since the
        // image fields are cached in InitComponent.
        UIUtils.SetSprite(_headImg, heroCardVo.mahjongCard.monster.resource.icon);
        UIUtils.SetSprite(_frameImg, heroCardVo.mahjongCard.frameImg);
        UIUtils.SetSprite(_levelImg, heroCardVo.mahjongCard.levelImg);
        _heroTagText.text = heroCardVo.mahjongCard.pokeNumber;
        Disable(heroCardVo.forbidden);
        UpdateProposalStatus(heroCardVo.proposalStatus);
    }

    /// <summary>
    /// Maps a status code to at most one highlight: 1 shows the green effect, 2 the blue one, and 0
    /// or any other value hides both. For example, status 2 turns blue on and green off and makes
    /// the icon clickable.
    /// </summary>
    public void UpdateProposalStatus(int status)
    {
        switch(status)
        {
            case 0:
                _blueEffect.SetActive(false);
                _greenEffect.SetActive(false);
                _canClick = false;
                break;
            case 1:
                _blueEffect.SetActive(false);
                _greenEffect.SetActive(true);
                _canClick = true;
                break;
            case 2:
                _blueEffect.SetActive(true);
                _greenEffect.SetActive(false);
                _canClick = true;
                break;
            default:
                _blueEffect.SetActive(false);
                _greenEffect.SetActive(false);
                _canClick = false;
                break;
        }
    }

	public void UpdateIconPox(int x ,int y)
	{
		// Without a bound card there is nothing to move, so the call does nothing.
		if(heroCardVo!=null)
		{
			heroCardVo.x = x;
			heroCardVo.y = y;
		}
	}

	public void Flippable( bool defender)
	{
        this.defender = defender;
		// A defender gets an x scale of -1, which mirrors only the portrait horizontally; the
		// frame and level badge keep their orientation.
		if(defender == true)
		{
			_headImg.transform.localScale = new Vector3(-1,1,1);
		}
		else{
			_headImg.transform.localScale = new Vector3(1,1,1);
		}
	}

    public void Disable(bool disable)
    {
        _disable.gameObject.SetActive(disable);
    }

    public void SetScale(Vector3 scale)
    {
        // Scales the whole icon's transform, unlike Flippable, which touches only the portrait.
        gameObject.transform.localScale = scale;
    }
}
