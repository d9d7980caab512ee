/*
 * Shows a newly obtained hero in a full-screen modal. RefreshData turns the id it receives into a
 * HeroDetailVO, and RefreshUI then fills the texts, sizes the rarity background, turns on one glow
 * and loads the hero model under the animation anchor. A render camera limited to the Fight and
 * FightEffect layers draws that model, so the model is moved to the Fight layer once it is built.
 * Pressing share hides both buttons, captures the screen into a texture and opens ShareGameView
 * with it. A successful share pops views back to this one and closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShareNewHeroView : Dialog
{
	public const string UI_RES_NAME = "ShareNewHeroPanel";
	
	private UIButton _sureBtn;
	private UIButton _shareBtn;
	private UIText _sureBtnText;
	private UIText _shareBtnText;
	private UIText _addrText;
	private UIText _nameText;
	private UIText _raityText;
	private UIText _attackTypeText;
	private GameObject _animationPosObj;
	private GameObject _RtCameraObj;
	private GameObject _heroRawImgObj;
	
	private GameObject _glowGreenObj;
	private GameObject _glowBlueObj;
	private GameObject _glowZiObj;
	private GameObject _glowOrangeObj;
	private int _mercenaryID;
	private HeroDetailVO _heroDetailData;

	private RoleBase _roleBase;
	
	//英雄特效
	private const string glowNewHero = "glow_new_hero";
	
	private Camera _rtCamera;
	private Image _newHeroBgImg;

	public override void Init ()
	{
		base.Init ();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL_UNKNOWN;
		this.currentSortingOrder = 30001;//为了分享界面上的Viewcontainer的顺序
		InitComments ();
		InitFixText ();
		// Each Math.Pow(2, layer) is the bit for one layer, so the sum lets the camera draw only
		// those two layers. With Fight on layer 8 and FightEffect on layer 9, the mask is 256 +
		// 512 = 768. This line needs InitComments to have run first, because InitComments assigns
		// _rtCamera.
		_rtCamera.cullingMask = (int)Math.Pow (2, LayerMask.NameToLayer ("Fight")) + (int)Math.Pow (2, LayerMask.NameToLayer ("FightEffect"));
	}
	private void InitComments(){
		// These indexes follow the order of the prefab's component lists, so reordering the prefab
		// shifts every assignment below.
		_sureBtn 		= uiComponents.buttons [0] as UIButton;
		_shareBtn 		= uiComponents.buttons [1] as UIButton;
		_sureBtnText 	= uiComponents.texts [0] as UIText;
		_shareBtnText 	= uiComponents.texts [1] as UIText;
		_addrText 		= uiComponents.texts [2] as UIText;
		_nameText 		= uiComponents.texts [3] as UIText;
		_raityText 		= uiComponents.texts [4] as UIText;
		_attackTypeText = uiComponents.texts [5] as UIText;
		_animationPosObj= uiComponents.objs [0];
		_RtCameraObj 	= uiComponents.objs [1];
		_heroRawImgObj 	= uiComponents.objs [2];
		_glowGreenObj 	= uiComponents.objs [3] ;
		_glowBlueObj 	= uiComponents.objs [4] ;
		_glowZiObj 		= uiComponents.objs [5] ;
		_glowOrangeObj 	= uiComponents.objs [6] ;

		_rtCamera 		= _RtCameraObj.GetComponent<Camera> ();
		_newHeroBgImg 	= uiComponents.images [0] ;
	}
	private void InitFixText() {
		_sureBtnText.text 	= APIGame.LOC_TEXT ("BUTTON_011");
		_shareBtnText.text 	= APIGame.LOC_TEXT ("COMMON_SHARE");
	}

	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		_mercenaryID = Utils.CheckInt (data); 
		_heroDetailData = HeroDetailVO.GetHeroDetail (_mercenaryID);
		RefreshUI ();
	}
	private void RefreshUI () {

		_addrText.text = _heroDetailData.className;
		_nameText.text = _heroDetailData.name;
		_attackTypeText.text = _heroDetailData.attackType;
		// Rarity 1 to 4 each pick a text style; any other value keeps whatever style was set
		// before.
		if (_heroDetailData.rarity == 1) {
			_raityText.StyleType = UITextStyleType.MERCENARY_RARITY_TYPE1;
		} else if (_heroDetailData.rarity == 2) {
			_raityText.StyleType = UITextStyleType.MERCENARY_RARITY_TYPE2;
		} else if (_heroDetailData.rarity == 3) {
			_raityText.StyleType = UITextStyleType.MERCENARY_RARITY_TYPE3;
		} else if (_heroDetailData.rarity == 4) {
			_raityText.StyleType = UITextStyleType.MERCENARY_RARITY_TYPE4;
		}
		_raityText.text = _heroDetailData.rarityText;
		if (effectDic.ContainsKey (glowNewHero)) {
			DestroyUIEffect (glowNewHero);
		}
		_newHeroBgImg.transform.localScale = Vector2.one;
		_newHeroBgImg.SetNativeSize ();
		// On iPad the background is stretched to the front container's height, and its width is
		// scaled by the same factor to keep the aspect ratio. For example, a 1024-high, 768-wide
		// image in a 1536-high container gives a scale of 1.5 and a width of 1152.
		if (APIGame.viewManager.isIpad) {
			float scale;
			var receiptContainRect = (APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect;
			scale = receiptContainRect.height / (_newHeroBgImg.transform as RectTransform).rect.height;
			(_newHeroBgImg.transform as RectTransform).SetHeight ((APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect.height);
			(_newHeroBgImg.transform as RectTransform).SetWidth ((_newHeroBgImg.transform as RectTransform).rect.width * scale);
		}
		if (APIGame.viewManager.isIphoneX) {
			UIUtils.SetIphoneXSpriteScale (_newHeroBgImg);
		}
		// The sprite name is built from the rarity, so rarity 3 loads share_new_hero_03.
		UIUtils.SetSprite (_newHeroBgImg, "share_new_hero_0" + _heroDetailData.rarity);
		CheckGlowEffect ();
		CreateRole(_heroDetailData.resource);
	}
	private void CheckGlowEffect () {
		// All four glows are turned off first, so at most one stays on; a rarity outside 1 to 4
		// leaves none visible.
		_glowGreenObj.SetActive (false);
		_glowBlueObj.SetActive (false);
		_glowZiObj.SetActive (false);
		_glowOrangeObj.SetActive (false);
		if (_heroDetailData.rarity == 1) {
			//绿色特效
			_glowGreenObj.SetActive (true);
		} 
		else if (_heroDetailData.rarity == 2) {
			//蓝色特效
			_glowBlueObj.SetActive (true);
		} 
		else if (_heroDetailData.rarity == 3) {
			//紫色特效
			_glowZiObj.SetActive (true);
		} 
		else if (_heroDetailData.rarity == 4) {
			//橘色特效
			_glowOrangeObj.SetActive (true);
		}
	}

	public override void AddListener ()
	{
		base.AddListener ();
		UIEventTrigger.Get (_sureBtnText).onClick = OnSureBtn;
		UIEventTrigger.Get (_shareBtn).onClick = OnShareBtn;
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();		UIEventTrigger.Get (_sureBtnText).onClick = null;
		UIEventTrigger.Get (_shareBtn).onClick = null;
	}

	private void OnSureBtn (GameObject go)
	{
		CloseThis();
	}
	private void OnShareBtn (GameObject go)
	{
		// Both buttons are hidden so they stay out of the screenshot; CaptureScreen shows them
		// again after the capture.
		_sureBtn.gameObject.SetActive (false);
		_shareBtn.gameObject.SetActive (false);
		APIGame.Instance().ClearClickEffect ();
		this.StartCoroutine(CaptureScreen());
	}
	
	private void ShareCallback(bool result) {
		Log.Debug("ShareResult:",result);
		// When the share fails, the view stays open with its buttons visible again.
		if (result) {
			Toast.Show (APIGame.LOC_TEXT ("COMBAT_SHARE_DONE"), 1.0f, UITextStyleType.TOAST); 
			APIGame.viewManager.PopViewUntil<ShareNewHeroView>();
			CloseThis();
		}
	}
	private void CloseThis () {
		Close();
		global::superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "eventClose");
	}
	
	private void CreateRole(Resource resource){
		// Only one hero model is kept, so any earlier one is destroyed before the new one is made.
		if (_roleBase != null)
		{
			UnityEngine.Object.Destroy(_roleBase.gameObject);
		}
		RoleObject roleObject = ReflectionHelper.CreateInstance<RoleObject> (resource.script);
		GameObject role = gameObjectFactory.GameObjectFactory.Instance.GetGameObject ("RoleBase");
		role.transform.SetParent(_animationPosObj.transform);
		// This action is handed to RoleBase.CreateRole below. It reads the _roleBase field, which
		// is assigned before that call. Moving the model to the Fight layer makes it visible to
		// _rtCamera.
		Action roleAct = () =>{
			_roleBase.PlayAnimationByName (Constant.ROLE_ANIMATION_STAND, float.NegativeInfinity);
			TransfromUtils.SetTransforLayer (role, "Fight", true);	
			_roleBase.GetComponent<Transform> ().localPosition = Vector3.zero;
		};
		
		_roleBase = role.GetComponent<RoleBase> ();
		if (_roleBase == null)
			_roleBase = role.AddComponent<RoleBase> ();
		_roleBase.transform.localScale = Vector3.one;
		_roleBase.ModelPos.localScale = Vector3.one * roleObject.reScaleNa;
		_roleBase.ModelPos.localRotation = Quaternion.identity;
		_roleBase.canvas.gameObject.SetActive (false);
		_roleBase.CreateRole(resource, roleAct);
	}
	
	IEnumerator  CaptureScreen () {
		// ReadPixels copies from what has been rendered, so waiting for the end of the frame makes
		// sure the screen, with the buttons already hidden, is fully drawn. Apply then uploads the
		// pixels to the texture.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
		tex.Apply();
		APIGame.viewManager.ShowView<ShareGameView>(tex);
		// ShareCallback is registered on the ShareGameView just shown, so that view's result
		// decides whether this one closes.
		APIGame.viewManager.GetView<ShareGameView> ().SetShareCallback (ShareCallback);
		_sureBtn.gameObject.SetActive (true);
		_shareBtn.gameObject.SetActive (true);
	}
}
