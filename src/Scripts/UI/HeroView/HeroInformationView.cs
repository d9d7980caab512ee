/*
 * Shows one hero's detail card (name, class, motto, intro text and three sprites) inside a
 * vertical scroll view with up and down arrow hints. Init takes widgets from the dialog's
 * component lists by fixed index and hooks DragScrollRect to scroll changes. RefreshData casts the
 * payload to HeroDetailVO, scrolls to the top, recomputes the arrows and fills the widgets. Init
 * must run before RefreshData, which reads the scroll rect and transforms that Init caches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FullSerializer;

public class HeroInformationView :MiddleDialog
{
	public const string	UI_RES_NAME		= "HeroInformationPanel";
	private Text 			_motto;
	private UIText _describe;
	private Text 			_name;
	private Text 			_className;
	private Image 			_heroImage;
	private Image 			_frameImage;
	private Image 			_attackType;
	private Image 			_upArrowsImage;
	private Image 			_downArrowsImage;
	private Image 			_bgImage;
	private HeroDetailVO 	vo; 
	private Button 			_closeButton;
	private ScrollRect      _scrollRect;
	private	GameObject      _contentObj;
	private Transform       _contentFirstChildObj;
	private RectTransform   _contentRectTransform;
	private	RectTransform 	_bgRectTransform;

	public override void Init ()
	{
		base.Init ();
		InitComponent();
		_scrollRect.onValueChanged.AddListener(DragScrollRect);
		_contentObj           = _scrollRect.content.gameObject;
		// The first child's local y is the reference offset for the top-arrow test; the content
		// needs at least one child or GetChild(0) throws.
		_contentFirstChildObj = _contentObj.transform.GetChild(0);
		_contentRectTransform = _contentObj.GetComponent<RectTransform>();
		_bgRectTransform      = _bgImage.GetComponent<RectTransform>();
	}

	/// <summary>
	/// The argument is ignored; both arrows are recomputed from live positions. Up arrow: hidden
	/// while the content's y is below the first child's absolute y (first child at -20, content at
	/// 10 gives hidden, at 30 gives shown). Down arrow: hidden once the height left below the
	/// scroll offset fits the background (content 800, y 300, background 500 gives 500 &lt;= 500,
	/// hidden).
	/// </summary>
	private void DragScrollRect(Vector2 pos)
	{
		Vector3 contentLocalPosition          = _contentObj.transform.localPosition;
		Vector3 contentFirstChildLocalPosition= _contentFirstChildObj.localPosition;
		if(contentLocalPosition.y < Math.Abs(contentFirstChildLocalPosition.y))
		{
			_upArrowsImage.gameObject.SetActive(false);
		}
		else
		{
			_upArrowsImage.gameObject.SetActive(true);
		}
		if((_contentRectTransform.GetHeight() - contentLocalPosition.y) <= _bgRectTransform.GetHeight())
		{
			_downArrowsImage.gameObject.SetActive(false);
		}
		else
		{
			_downArrowsImage.gameObject.SetActive(true);
		}
	}

	public override void RefreshData (object obj)
	{
		base.RefreshData (obj);
		vo = obj as HeroDetailVO;

		// A value of 1 is the top of a vertical ScrollRect; the direct call then sets the arrows
		// for that position, with a dummy argument.
		_scrollRect.verticalNormalizedPosition = 1;
		DragScrollRect(Vector2.one);

		SetHeroInformation(vo);
	}

	private void LateUpdate()
	{
		// Marks the content layout dirty every frame, so its height (which the down-arrow test
		// reads) follows text whose size changes after SetHeroInformation.
		LayoutRebuilder.MarkLayoutForRebuild(this._contentRectTransform);
	}

	/// <summary>
	/// Every slot is a fixed index into the prefab's lists, so reordering components in the prefab
	/// rebinds widgets. texts[1] must be a UIText, or the cast yields null and later access fails.
	/// </summary>
	private void InitComponent ()
	{
		_closeButton          = this.uiComponents.buttons [0];
		_name                 = this.uiComponents.texts[0];
		_describe             = this.uiComponents.texts [1] as UIText;
		if (APIGame.languageManager.ShouldFixChinese()) {
			_describe.fixChinese = true;
		}
		_motto                = this.uiComponents.texts [2];
		_className            = this.uiComponents.texts [3];
		_heroImage            = this.uiComponents.images[0];
		_frameImage           = this.uiComponents.images[1];
		_attackType           = this.uiComponents.images[2];
		_upArrowsImage        = this.uiComponents.images[3];
		_downArrowsImage      = this.uiComponents.images[4];
		_bgImage              = this.uiComponents.images [5];
		_scrollRect           = this.uiComponents.scrollRects[0];
	}

	private void SetHeroInformation (HeroDetailVO vo)
	{
		_motto.text     = vo.motto != string.Empty ? vo.motto : string.Empty;
		_name.text      = vo.name;
		_className.text = vo.className;
		// Intro strings contain the two characters backslash and n; Replace turns them into real
		// line breaks.
		_describe.text  = vo.intro != string.Empty ? vo.intro.Replace ("\\n", "\n") : string.Empty;
		UIUtils.SetSprite (_heroImage, vo.headerImage);
		UIUtils.SetSprite (_frameImage, vo.borderImage);
		UIUtils.SetSprite (_attackType, vo.attackTypeImage);
	}

	public override void AddListener ()
	{
		UIEventTrigger.Get (_closeButton).onClick = OnClickClose;
	}

	private void OnClickClose (GameObject go)
	{
		Close ();
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();

		UIEventTrigger.Get (_closeButton).onClick = null;
	}
		
}
