/*
 * Tooltip panel whose tip payload is a plain string. Init caches the background image and reports
 * its rect size as the tip size, and OnEnter writes the string before calling the inherited
 * positioning.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotkeyTipView : TipsView {

    public const string UI_RES_NAME = "HotkeyTipPanel";
	private Image _bgImage;
	private Text text;


	public HotkeyTipView()
	{

	}

	public override void Init()
	{
		base.Init();
		InitComponent();
		// _rectTransform is inherited; here it points at the background image's rect.
		_rectTransform = _bgImage.rectTransform;
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
	}

	private void InitComponent()
	{
		_bgImage = this.uiComponents.images[0];
        text = this.uiComponents.texts[0];
	}

	public override Vector2 GetSize()
	{
		return _bgImage.rectTransform.sizeDelta;
	}

	public override void OnEnter()
	{
		base.OnEnter();
        // The tip payload must be a string; any other type makes this cast throw
        // InvalidCastException.
        text.text = (string)_tipsData.data;
		SetPosition();
	}

}
