/*
 * Drives one card in a search animation: a hero image and frame held by an added StaticalCard, a
 * clip image and an optional white image. ResetCard returns the card to a position with full
 * alpha, dimmed colour and unit scale. SelectCard marks it as the target, and
 * PlaySelectedAnimation runs a DOTween sequence that enlarges the card and fades it out. The Scale
 * and Fade helpers wrap single DOTween tweens and run an optional callback when each completes.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SearchCard : CustormComponent
{	
	private Image _clipImage;
    private Image _whilteImage;
    private StaticalCard _staticalCard;
	public GameObject effectPos;
    
    private int _index;

    private bool _isTarget;
    private bool _updated;
    
    private Vector3 _clipPosition;

	protected override void InitComponent()
	{
		base.InitComponent();
        this._clipImage = uiComponents.images[0];
		// effectPos needs at least two objects and `_whilteImage` needs at least two images,
		// otherwise each is null. PlaySelectedAnimation skips the white image when it is null.
		this.effectPos = uiComponents.objs.Length <= 1 ? null : uiComponents.objs[1];
        this._whilteImage = uiComponents.images.Length <= 1 ? null : uiComponents.images[1];
		// The StaticalCard is added at runtime to object 0 and initialised here, before the other
		// methods use its images.
		this._staticalCard = uiComponents.objs[0].AddComponent<StaticalCard>();
		this._staticalCard.Initialize();
	}
	
	public int index
	{
		get { return _index; }
		set { _index = value; }
	}

	public StaticalCard staticalcard
	{
		get { return _staticalCard; }
	}
	
	public bool isTarget
	{
		get { return _isTarget; }
	}
	
	public void ResetCard(Vector3 position)
	{
		transform.position = position;		
		_isTarget = false;
		// Every reset tween lasts 0.1 s.
		ChangeCardAlpha(1f, 0.1f);
		DimCard();
		ScaleGameObject(_staticalCard.transform, Vector3.one, 0.1f);
		ScaleCard(Vector3.one, 0.1f);
        ScaleGameObject(_clipImage.transform, Vector3.one, 0.1f);
		// The clip image is shown again because PlaySelectedAnimation hides it at its end.
		_clipImage.gameObject.SetActive(true);
	}
	
	public void SelectCard()
	{
		_isTarget = true;
	}

    public void SetRandomHeaderImage(FaceVO face)
    {
        UIUtils.SetSprite(_staticalCard.heroImage, face.resource.tinyIcon);
    }

	public void SetHeaderSprite(string source)
	{
		UIUtils.SetSprite(_staticalCard.heroImage, source);
	}

	/// <summary>
	/// 將卡牌暗掉
	/// </summary>
	public void DimCard()
	{
		_staticalCard.heroImage.DOColor(new Color(0.7f, 0.7f, 0.7f, 0.7f), 0.1f);
		_staticalCard.frameImage.DOColor(new Color(0.7f, 0.7f, 0.7f, 0.7f), 0.1f);
	}
	
	/// <summary>
	/// 將卡牌恢復成原樣
	/// </summary>
	public void UnDimCard()
	{
		_staticalCard.heroImage.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
		_staticalCard.frameImage.DOColor(new Color(1f, 1f, 1f, 1f), 0.1f);
	}
	
	/// <summary>
	/// 將卡牌變大移動到上方
	/// </summary>

    public void PlaySelectedAnimation(Action onCompleted = null)
	{
		// The clip position is saved so OnComplete can put the clip image back after its jump.
		_clipPosition = _clipImage.transform.position;
		Sequence sequence = DOTween.Sequence();
		if (_whilteImage != null)
		{
			sequence
			.Insert(0f, _whilteImage.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f))
			.Insert(0f, _whilteImage.DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f))
			.Insert(1.1f, _whilteImage.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f))
			.Insert(1.1f, _whilteImage.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.5f));
		}
		// Timeline: at 0 s the clip image jumps 1 left and 5 up and shrinks to half within 0.1 s,
		// while the card grows to 1.4 over 0.5 s. At 1.1 s it settles to 1.2, and at 1.6 s the
		// frame and hero fade to 0 over 2 s, so the sequence ends at 3.6 s.
		sequence
        .Insert(0f, _clipImage.transform.DOJump(new Vector3(_clipPosition.x - 1, _clipPosition.y + 5, _clipPosition.z), 0.3f, 1, 0.1f))
        .Insert(0f, _clipImage.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.1f))
		.Insert(0f, _staticalCard.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f))
		.Insert(1.1f, _staticalCard.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.5f))
		.Insert(1.6f, FadeImage(_staticalCard.frameImage, 0f, 2f))
		.Insert(1.6f, FadeImage(_staticalCard.heroImage, 0f, 2f))
		.OnComplete(()=>
		       {
					// The clip is hidden and returned to its saved spot before onCompleted runs.
					_clipImage.gameObject.SetActive(false);
			   			_clipImage.transform.position = _clipPosition;
			   			if (onCompleted != null)
			   			{
			   				onCompleted();
			   			}
		       });
	}
	
	/// <summary>
	/// 將卡牌變大
	/// </summary>
	public Tweener ScaleCard(Vector3 vector3, float duration, Action onCompleted = null)
	{
		// This scales the whole card's transform, not just the StaticalCard child.
		return ScaleGameObject(gameObject.transform, vector3, duration, onCompleted);
	}

    public void ChangeCardAlpha(float xValue, float duration)
    {
        FadeImage(_staticalCard.heroImage, xValue, duration);
        FadeImage(_staticalCard.frameImage, xValue, duration);
        FadeImage(_clipImage, xValue, duration);
    }

	public Tweener ScaleGameObject(Transform tf, Vector3 vector3, float duration, Action onCompleted = null)
	{
		// The tween is returned so callers can chain or kill it; onCompleted may be null.
		return tf.DOScale(vector3, duration).OnComplete(()=>
		{
			if (onCompleted != null)
			{
				onCompleted();
			}
		});
	}
	
	public Tweener FadeImage(Image image, float xValue, float duration, Action onCompleted = null)
	{
		// DOFade changes only alpha, leaving the RGB untouched.
		return image.DOFade(xValue, duration).OnComplete(()=>
		{
            if (onCompleted != null)
            {
				onCompleted();
                
			}
		});
	}
}
