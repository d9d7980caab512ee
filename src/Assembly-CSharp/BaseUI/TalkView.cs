/*
 * Runs a chain of dialogue entries, read from a table keyed by id, and shows each on the left or
 * right panel over a dimmed background, with a speaker model seen through a dedicated camera.
 * Refresh loads an entry. When no model exists, it hides both panels and the click handler, builds
 * the model, and continues in the TT load callback. When a model exists, it shows the text at
 * once. Click follows the entry's next id, and an id of 0 ends the chain and tears the model down.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;

public class TalkView : BaseView {
	// 界面资源名称
	public const string UI_RES_NAME = "TalkPanel";

	// 显示完成事件
	public const string EVENT_NAME = "talkViewShow";

	// 变暗的背景
	private Image backgroundImg;

	// 当前显示的(动态的宽度)
	private UIText leftText;

	// 当前显示的(固定宽度)
	private Text rightText;

	// 父级
	private GameObject leftContainer;

	// 父级
	private GameObject rightContainer;

	// 父级
	private GameObject leftHeroContainer;

	private GameObject rightHeroContainer;

	// 全部剧情
	private Dictionary<int, Talk> dataDic;

	// 当前说话的英雄
	private RoleBase hero;

	// 当前剧情
	private Talk nowSDS;

	// RW摄像头
	private Camera _rtCamera;

	// RW模型父级
	private GameObject _animationPos;

	public override void Init()
	{
		base.Init();
		this.currentSortingOrder = 10000;
		this.viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
		this.dataDic = DataHelper.GetTalkDic();
		this.backgroundImg = this.uiComponents.images[0];
		this.leftContainer = this.uiComponents.objs[0];
		this.rightContainer = this.uiComponents.objs[1];
		this.leftHeroContainer = this.uiComponents.objs[2];
		this.rightHeroContainer = this.uiComponents.objs[3];
		this._rtCamera = this.uiComponents.objs[4].GetComponent<Camera>();
		this._rtCamera.aspect = 1f;
		// Each Math.Pow(2, layer) term is that layer's bit, so the camera sees only objects on the
		// Fight and FightEffect layers; TT moves the speaker model onto Fight for this reason.
		this._rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("Fight")) + (int)Math.Pow(2, LayerMask.NameToLayer("FightEffect"));
		this._animationPos = this.uiComponents.objs[5];
		leftText = this.uiComponents.texts[0] as UIText;
		UIUtils.SetFixChinese(leftText);
		rightText = this.uiComponents.texts[1];
		if (APIGame.languageManager.ShouldFixChinese())
		{
			leftText.fixChinese = true;
			(rightText as UIText).fixChinese = true;
		}
		// The background stays unclickable until an entry has actually been displayed, so a click
		// cannot advance the dialogue before text is shown.
		this.backgroundImg.raycastTarget = false;
		UIEventTrigger.Get(this.backgroundImg).onClick = null;
	}
	public override void RefreshData(object data)
	{
		Refresh((int)data);
	}
	private void Refresh(int _id)
	{
		// The dictionary indexer throws for an id missing from the table, including any nonzero
		// next id with no entry.
		nowSDS = dataDic[_id];
		// A model is built only when none exists; Click clears hero when the next entry uses a
		// different icon, which sends control back through this branch.
		if (hero == null)
		{
			HUDView.Show(null);
			leftContainer.SetActive(false);
			rightContainer.SetActive(false);
			backgroundImg.raycastTarget = false;
			UIEventTrigger.Get(backgroundImg).onClick = null;
			GameObject go = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase", null);
			go.transform.SetParent(_animationPos.transform, false);
			hero = go.AddComponent<RoleBase>();
			// 初始化渲染
			hero.ModelPos.localScale = Vector3.one;
			hero.ModelPos.localRotation = Quaternion.identity;
			hero.canvas.gameObject.SetActive(false);
			// Loading is asynchronous: the text and the click handler are only enabled in TT after
			// the role has been created.
			hero.CreateRole(DataHelper.GetResource(nowSDS.icon), TT);
		}
		else
		{
			RefreshReal();
			backgroundImg.raycastTarget = true;
			UIEventTrigger.Get(backgroundImg).onClick = new UIEventTrigger.VoidDelegate(Click);
		}
	}
	private void RefreshReal()
	{
		if (nowSDS.isLeft)
		{
			leftContainer.SetActive(true);
			rightContainer.SetActive(false);
			leftText.text = nowSDS.text;
		}
		else
		{
			leftContainer.SetActive(false);
			rightContainer.SetActive(true);
			rightText.text = nowSDS.text;
		}
		backgroundImg.color = new Color(0, 0, 0, nowSDS.backgroundAlpha);
		// Dispatched once per displayed entry, whether it came straight from Refresh or from the
		// TT load callback.
		superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_NAME);
	}
	private void TT()
	{
		HUDView.Remove();
		// Puts the new model on the Fight layer so the render camera's culling mask includes it.
		publicTools.PublicTools.SetLayer(hero.gameObject, LayerMask.NameToLayer("Fight"));
		hero.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND, float.NegativeInfinity);
		RefreshReal();
		backgroundImg.raycastTarget = true;
		UIEventTrigger.Get(backgroundImg).onClick = new UIEventTrigger.VoidDelegate(Click);
	}
	private void Click(GameObject _go)
	{
		// A next value of 0 marks the last entry of the chain.
		if (nowSDS.next != 0)
		{
			Talk nnextSDS = dataDic[nowSDS.next];
			// Consecutive entries with the same icon keep the existing model, so Refresh skips the
			// rebuild and shows the text immediately.
			if (nnextSDS.icon != nowSDS.icon)
			{
				UnityEngine.Object.Destroy(hero.gameObject);
				hero = null;
			}
			Refresh(nowSDS.next);
		}
		else
		{
			backgroundImg.raycastTarget = false;
			UIEventTrigger.Get(backgroundImg).onClick = null;
			// Input is disabled first and the teardown is deferred one frame.
			superTween.SuperTween.Instance.NextFrameCall(HideTalk);
		}
	}
	private void HideTalk()
	{
		// The null check means TalkModule_hide is only dispatched when a model is still alive.
		if (hero != null)
		{
			UnityEngine.Object.Destroy(hero.gameObject);
			hero = null;
			APIGame.moduleManager.DispaterEventToModule("TalkModule", "TalkModule_hide", null);
		}
	}
}
