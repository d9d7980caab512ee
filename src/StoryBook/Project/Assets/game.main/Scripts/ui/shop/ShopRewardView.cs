/*
 * A small dialog that shows a free reward card and lets the player claim it. RefreshData stores
 * the reward VO and sets the title. OnEnterComplete clears the award container and clones the
 * reward template as either a hero card (type 1) or a currency item (type 4). Claim sends the
 * collect request and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopRewardView : SmallDialog
{
	public const string UI_RES_NAME = "ShopRewardPanel";

	private Button _claimButton;

	private UIText _titleText;

	private UIText _claimText;

	private GameObject _awardGameObject;

	private GameObject _rewardItem;

	private ShopRewardCardVO vo;

	public override void Init()
	{
		base.Init();
		InitComponent();
		// The claim label is localized once in Init, not on every refresh.
		_claimText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
	}

	private void InitComponent()
	{
		_claimButton = uiComponents.buttons[0];
		_titleText = (uiComponents.texts[0] as UIText);
		_claimText = (uiComponents.texts[1] as UIText);
		_awardGameObject = uiComponents.objs[0];
		_rewardItem = uiComponents.objs[3];
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		// The VO is kept for OnEnterComplete and the claim button, which both read it after this
		// call.
		vo = (data as ShopRewardCardVO);
		_titleText.text = vo.staticalCardVo.name;
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_claimButton).onClick = OnClaimButtonClick;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_claimButton).onClick = null;
	}

	public override void OnEnterComplete()
	{
		base.OnEnterComplete();
		// Clones from an earlier opening are removed so that reopening does not stack reward
		// items.
		_awardGameObject.transform.DestroyChildren();
		UpdateView();
	}

	private void UpdateView()
	{
		// Card types other than 1 and 4 leave the container empty.
		if (vo.staticalCardVo.cardType == 1)
		{
			UpdateHeroAward(vo.staticalCardVo);
		}
		else if (vo.staticalCardVo.cardType == 4)
		{
			UpdateCurrencyAward(vo.staticalCardVo);
		}
	}

	private void UpdateHeroAward(StaticalCardVO cardVO)
	{
		// The template at objs[3] is cloned into the container and the clone is activated
		// explicitly, so a hidden template still shows.
		GameObject gameObject = UnityEngine.Object.Instantiate(_rewardItem, _awardGameObject.transform);
		gameObject.SetActive(true);
		Text text = gameObject.GetComponent<UIComponents>().texts[0];
		Image image = gameObject.GetComponent<UIComponents>().images[0];
		Image image2 = gameObject.GetComponent<UIComponents>().images[1];
		Image image3 = gameObject.GetComponent<UIComponents>().images[2];
		text.text = "x" + cardVO.amount;
		UIUtils.SetSprite(image, cardVO.GetHeaderImage(), null);
		UIUtils.SetSprite(image2, cardVO.GetBorderImage(), null);
		UIUtils.SetSprite(image3, cardVO.attackTypeImage, null);
		// Each clone gets its own tap handler, which captures cardVO and shows its name in a
		// vertical tip anchored to the tapped object.
		UIEventTrigger.Get(gameObject).onClick = delegate(GameObject go)
		{
			TipsManager.TipsData tipsData2 = new TipsManager.TipsData();
			tipsData2.trigger = go;
			tipsData2.direction = TipsDirection.VERTICAL;
			tipsData2.data = cardVO.name;
			APIGame.tipsManager.ShowTips<TipsClickView>(tipsData2);
		};
	}

	private void UpdateCurrencyAward(StaticalCardVO cardVO)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(_rewardItem, _awardGameObject.transform);
		gameObject.SetActive(true);
		UIText uIText = gameObject.GetComponent<UIComponents>().texts[0] as UIText;
		Image image = gameObject.GetComponent<UIComponents>().images[0];
		Image image2 = gameObject.GetComponent<UIComponents>().images[1];
		Image image3 = gameObject.GetComponent<UIComponents>().images[2];
		// The third image, which holds the attack-type icon on hero cards, is hidden for currency
		// items.
		image3.gameObject.SetActive(false);
		if (cardVO.cardType == 1)
		{
			uIText.text = "x" + cardVO.amount;
			uIText.StyleType = UITextStyleType.STYLE_BLUE_GREEN_BOLD;
		}
		else if (cardVO.cardType == 4)
		{
			uIText.text = "+" + cardVO.amount;
			if (cardVO.id == 92)
			{
				uIText.StyleType = UITextStyleType.STYLE_PURPLE;
			}
			else if (cardVO.id == 91)
			{
				uIText.StyleType = UITextStyleType.STYLE_ORANGE;
			}
		}
		UIUtils.SetSprite(image, cardVO.GetHeaderImage(), null);
		UIEventTrigger.Get(gameObject).onClick = delegate(GameObject go)
		{
			TipsManager.TipsData tipsData2 = new TipsManager.TipsData();
			tipsData2.trigger = go;
			tipsData2.direction = TipsDirection.VERTICAL;
			tipsData2.data = cardVO.name;
			APIGame.tipsManager.ShowTips<TipsClickView>(tipsData2);
		};
	}

	private void OnClaimButtonClick(GameObject obj)
	{
		// The collect request is sent with the stored VO before the dialog closes.
		APIGame.viewModelManager.shopViewModel.SendCollectFreeGiftRequest(vo);
		Close(null);
	}
}
