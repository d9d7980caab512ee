/*
 * Hex-board hero icon. It caches its UI references in InitComponent, then Refresh sets the
 * portrait, a rarity frame and the level text from a HeroCardVO, and Flippable mirrors the
 * portrait.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectHeroIcon :MonoBehaviour
{
	public UIComponents uiComponents;
	public RectTransform rectTransform;
	public HexCellSlot oldHexCell;
	public Image headImage;
	public Image frame;
	public Text heroLevel;
	public Vector2 hexPos;
	public HeroCardVO heroCardVo;
	public GameObject heroInfoObj;
	public void Initialize()
	{
		if(uiComponents == null)
		{
			uiComponents = GetComponent<UIComponents>();
		}
		InitComponent();
	}
	
	public void InitComponent()
    {
		headImage = uiComponents.images[0];
		frame = uiComponents.images[1];
		heroLevel = uiComponents.texts[0];
		rectTransform = transform as RectTransform;
		heroInfoObj = uiComponents.objs[0];
	}

	public void Refresh(HeroCardVO heroCardVo)
	{
		heroCardVo.SetIcon(headImage);
		// The frame sprite name is built from the rarity; for example, rarity 3 loads
		// "hex_tile_border_3".
		UIUtils.SetSprite(frame, "hex_tile_border_"+heroCardVo.rarity);
		heroLevel.text = heroCardVo.level.ToString();
	}

	public void Flippable()
	{
		// Always sets an x scale of -1, and nothing in this class sets it back.
		headImage.transform.localScale = new Vector3(-1,1,1);
	}

}
