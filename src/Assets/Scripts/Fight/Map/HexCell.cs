/*
 * Controls the visuals of one hex tile on the battle map: a background sprite for its highlight
 * state, a tile overlay and an action icon for targeting and direction, and an optional block
 * placed on it. Setting HexCellShowType or HexCellDirection at once re-runs ChangeShowType or
 * ChangeDirection. These pick sprite and animator names and apply them in callbacks from the
 * texture and animator factories. Child transforms are found by path and cached on first use, and
 * the icon's scale is recorded then. ChangeDirection, DelayStart and ShowHeroInfo share the
 * _showInfo flag so a delayed animation does not replace the hero info display.
 */
using System.Collections;
using System.Collections.Generic;
using animatorFactoty;
using materialFactory;
using Tools.Hexagon;
using UnityEngine;

/// <summary>
/// Highlight states. ChangeShowType maps each one to a sprite name; NORMAL hides the background,
/// and ATTACKABLE and ATTACK_FULL share one sprite.
/// </summary>
public enum HexCellShowType
{
	NORMAL,
	WALKABLE,
	ATTACKABLE,
	SELECTABLE,
	ATTACKABLE_FRIEND,
	ATTACK_FULL,
	ATTACK_HALF
}

/// <summary>
/// Icon states for ChangeDirection. Each right-side value reuses its left-side sprite mirrored, and
/// DIRECTION_NON hides the icon and the tile overlay.
/// </summary>
public enum HexCellDirection
{
	DIRECTION_NON,
	DIRECTION_TARGET,
	DIRECTION_TARGET_1,
	DIRECTION_TARGET_2,
	DIRECTION_TARGET_3,
	DIRECTION_LEFT_TOP,
	DIRECTION_LEFT,
	DIRECTION_LEFT_BOTTOM,
	DIRECTION_RIGHT_TOP,
	DIRECTION_RIGHT,
	DIRECTION_RIGHT_BOTTOM,
}

public class HexCell : MonoBehaviour
{

	public Hex hex;

	public GameObject cellObj;

	/// <summary>
	/// Game-facing coordinate, set by HexMap from the cube coordinates as (q + 2, |r - 6|).
	/// </summary>
	public ICoord iCoord ;
	

	private HexCellShowType _hexCellShowType;
	/// <summary>
	/// Local scale of the background sprite, captured the first time spriteRenderer is read.
	/// </summary>
	public Vector3 _oldVector3;

	public HexCellShowType HexCellShowType
	{
		get => _hexCellShowType;
		set {
			_hexCellShowType = value;
			this.ChangeShowType();
		}
	}

	private HexCellDirection _hexCellDirection;

	public HexCellDirection HexCellDirection
	{
		get => _hexCellDirection;
		set {
			_hexCellDirection = value;
			this.ChangeDirection();
		}
	}

	private Transform _imgBackGround;

	public SpriteRenderer spriteRenderer
	{
		get
		{
			if (_spriteRenderer == null)
			{
				_spriteRenderer = ImgBackGround.GetComponent<SpriteRenderer>();
				_oldVector3 = _spriteRenderer.transform.localScale;
			}

			return _spriteRenderer;
		}
	}
	
	private SpriteRenderer _directionRenderer;
	
	public SpriteRenderer directionRenderer
	{
		get
		{
			if (_directionRenderer == null)
			{
				_directionRenderer = transform.Find("Img_direction").GetComponent<SpriteRenderer>();
				// Sorting order 1 draws the direction sprite above renderers at the default order
				// in the same sorting layer.
				_directionRenderer.sortingOrder = 1;
				TransfromUtils.SetTransforLayer(_directionRenderer.gameObject,"FightEffect",true);
			}

			return _directionRenderer;
		}
	}

	public Transform ImgBackGround
	{
		get
		{ 
			if (_imgBackGround == null)
			{
				_imgBackGround = transform.Find("Img_background");
			}

			return _imgBackGround;
		}
	}
	
	private Transform _blockPos;

	public Transform BlockPos
	{
		get
		{
			if (_blockPos == null)
			{
				_blockPos = transform.Find("BlockPos");
			}

			return _blockPos;
		}
	}

	private Animator _backImgAnimator;

	public Animator BackImgAnimator
	{
		get
		{
			if (_backImgAnimator == null)
			{
				_backImgAnimator = ImgBackGround.GetComponent<Animator>();
			}
			return _backImgAnimator;
		}
	}
	
	private Animator _directionAnimator;

	public Animator DirectionAnimator
	{
		get
		{
			if (_directionAnimator == null)
			{
				_directionAnimator = directionRenderer.GetComponent<Animator>();
			}
			return _directionAnimator;
		}
	}
	
	private Animator _hexTileAnimator;
	
	private SpriteRenderer _spriteRenderer;
	

	public Animator HexTileAnimator
	{
		get
		{
			if (_hexTileAnimator == null)
			{
				_hexTileAnimator = transform.Find("ui_combat_focus_tile/hex_tile").GetComponent<Animator>();
			}

			return _hexTileAnimator;
		}
	}
	
	private SpriteRenderer _hexTileSpriteRenderer;
	
	public SpriteRenderer HexTileSpriteRenderer
	{
		get
		{
			if (_hexTileSpriteRenderer == null)
			{
				_hexTileSpriteRenderer = HexTileAnimator.GetComponent<SpriteRenderer>();
				TransfromUtils.SetTransforLayer(_hexTileSpriteRenderer.gameObject,"FightEffect",true);
				_hexTileScale = _hexTileSpriteRenderer.transform.localScale;
			}

			return _hexTileSpriteRenderer;
		}
	}
	
	private Animator _imgCombatAnimator;

	public Animator ImgCombatAnimator
	{
		get
		{
			if (_imgCombatAnimator == null)
			{
				_imgCombatAnimator = transform.Find("ui_combat_action_sign/Img_combat").GetComponent<Animator>();
			}

			return _imgCombatAnimator;
		}
	}
	
	private SpriteRenderer _imgCombatSpriteRenderer;

	public SpriteRenderer ImgCombatSpriteRenderer
	{
		get
		{
			if (_imgCombatSpriteRenderer == null)
			{
				_imgCombatSpriteRenderer = ImgCombatAnimator.GetComponent<SpriteRenderer>();
				TransfromUtils.SetTransforLayer(_imgCombatSpriteRenderer.gameObject,"FightEffect",true);
				// The first read records the icon's starting scale. ChangeDirection and DelayStart
				// write this scale back after ShowHeroInfo has set the scale to one.
				_imgCombatScale = _imgCombatSpriteRenderer.transform.localScale;
			}

			return _imgCombatSpriteRenderer;
		}
	}

	private Vector3 _imgCombatScale = Vector3.zero;
	
	private Vector3 _hexTileScale = Vector3.zero;

	/// <summary>
	/// Set by ShowHeroInfo and cleared on each direction change. A pending DelayStart checks it so
	/// it does not replace the hero info animation.
	/// </summary>
	private bool _showInfo = false;

	private string _showTypeSprite;
	
	private const string HexCellEmptyAnimation = "Empty";
	
	private const string HexCellAppearAnimation = "appear";
	
	private const string HexCellLoopAnimation = "loop";
	
	private const string HexCellPointDownAnimation = "pointer_down";
	
	private const string HexCellPointUpAnimation = "pointer_up";
	
	private const string HexCellPointRightAnimation = "pointer_right";

	private void ChangeShowType()
	{
		switch (_hexCellShowType)
		{
			case HexCellShowType.NORMAL:
				_showTypeSprite = "white"; break;
			case HexCellShowType.WALKABLE:
				_showTypeSprite = "black";
				 break;
			case HexCellShowType.ATTACKABLE:
				_showTypeSprite = "red3";
				break;
			case HexCellShowType.SELECTABLE:
				_showTypeSprite = "yellow";
				break;
			case HexCellShowType.ATTACKABLE_FRIEND:
				_showTypeSprite = "hex_tile_cast";
				break;
			case HexCellShowType.ATTACK_FULL:
				_showTypeSprite = "red3";
				break;
			case HexCellShowType.ATTACK_HALF:
				_showTypeSprite = "red4";
				break;
			default:
				_showTypeSprite = "white";
				break;
		}

		// NORMAL and unknown values resolve to white, which hides the background instead of
		// loading a sprite. Other values show the background and assign the sprite when the
		// factory callback runs.
		if ("white".Equals(_showTypeSprite))
		{
			spriteRenderer.gameObject.SetActive(false);
		}
		else
		{
			spriteRenderer.gameObject.SetActive(true);

			textureFactory.TextureFactory.Instance.GetTexture<Sprite>(_showTypeSprite,
				delegate(Sprite _sp)
				{
					spriteRenderer.sprite = _sp;
				});
		}
	}

	private void ChangeDirection()
	{
		var spName = string.Empty;
		var isReverse = false;
		_showInfo = false;
		// The tile overlay sprite defaults to red3; only TARGET_1 and TARGET_3 choose another.
		string titleSprite = "red3";
		switch (_hexCellDirection)
		{
			case HexCellDirection.DIRECTION_NON:
				spName = null;
				break;
			case HexCellDirection.DIRECTION_TARGET:
				spName = "attackTarget";
				break;
			case HexCellDirection.DIRECTION_TARGET_1:
				spName = "attackTarget1";
				titleSprite = "red4";
				break;
			case HexCellDirection.DIRECTION_TARGET_2:
				spName = "attackTarget2";
				break;
			case HexCellDirection.DIRECTION_TARGET_3:
				spName = "icon_combat_attack_2";
				titleSprite = "hex_tile_cast";
				break;
			case HexCellDirection.DIRECTION_LEFT_TOP:
				spName = "icon_combat_direction_2";
				break;
			case HexCellDirection.DIRECTION_LEFT:
				spName = "icon_combat_direction_1";
				break;
			case HexCellDirection.DIRECTION_LEFT_BOTTOM:
				spName = "icon_combat_direction_3";
				break;
			case HexCellDirection.DIRECTION_RIGHT_TOP:
				spName = "icon_combat_direction_2";
				isReverse = true;
				break;
			case HexCellDirection.DIRECTION_RIGHT:
				spName = "icon_combat_direction_1";
				isReverse = true;
				break;
			case HexCellDirection.DIRECTION_RIGHT_BOTTOM:
				spName = "icon_combat_direction_3";
				isReverse = true;
				break;
		}

		// Reached only for DIRECTION_NON, where spName is null. It restores the icon scale and
		// hides both overlay parents.
		if (string.IsNullOrEmpty(spName))
		{
			ImgCombatSpriteRenderer.transform.localScale = _imgCombatScale;
			ImgCombatSpriteRenderer.transform.parent.gameObject.SetActive(false);
			HexTileSpriteRenderer.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			if (!string.IsNullOrEmpty(titleSprite))
			{
				textureFactory.TextureFactory.Instance.GetTexture<Sprite>(titleSprite,
					delegate(Sprite _sp)
					{
						HexTileSpriteRenderer.sprite = _sp;
					});
				HexTileSpriteRenderer.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				HexTileSpriteRenderer.transform.parent.gameObject.SetActive(false);
			}
			
			textureFactory.TextureFactory.Instance.GetTexture<Sprite>(spName,
				(Sprite _sp) => { ImgCombatSpriteRenderer.sprite = _sp; });
			
			ImgCombatSpriteRenderer.transform.localScale = _imgCombatScale;
			ImgCombatSpriteRenderer.transform.parent.gameObject.SetActive(true);
			
			// Resets both animators to the Empty controller before the branch below picks the
			// animation for the new state.
			animatorFactoty.AnimatorFactory.Instance.GetAnimator(HexCellEmptyAnimation,
				delegate(RuntimeAnimatorController _controller)
				{
					ImgCombatAnimator.runtimeAnimatorController = _controller;
					HexTileAnimator.runtimeAnimatorController = _controller;
				});
			
			var scale = ImgCombatSpriteRenderer.transform.parent.localScale;

			// Right-side directions mirror the icon with a negative x scale on its parent. Abs
			// keeps left-side directions unmirrored even if an earlier state flipped it.
			scale.x = isReverse ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);

			ImgCombatSpriteRenderer.transform.parent.localScale = scale;

			ImgCombatSpriteRenderer.color = Color.white;
			
			HexTileSpriteRenderer.color = Color.white;
			
			// Stops a delayed animation from an earlier state before another one starts.
			StopCoroutine("DelayStart");
			

			// Branches on the sprite name. Attack targets play appear, then after 0.4 seconds play
			// loop on both the icon and tile animators. The three direction icons play the right,
			// up or down pointer animation with no delay.
			if (spName.IndexOf("attackTarget") != -1)
			{
				animatorFactoty.AnimatorFactory.Instance.GetAnimator(HexCellAppearAnimation,
					delegate(RuntimeAnimatorController _controller)
					{
						ImgCombatAnimator.runtimeAnimatorController = _controller;
						StartCoroutine(DelayStart(0.4f, HexCellLoopAnimation, true));
					});
			}
			else if (spName.IndexOf("icon_combat_direction_1") != -1)
			{
				StartCoroutine(DelayStart(0, HexCellPointRightAnimation));
			}
			else if (spName.IndexOf("icon_combat_direction_2") != -1)
			{
				StartCoroutine(DelayStart(0, HexCellPointUpAnimation));
			}
			else if (spName.IndexOf("icon_combat_direction_3") != -1)
			{
				StartCoroutine(DelayStart(0, HexCellPointDownAnimation));
			}
		}
	}

	/// <summary>
	/// Waits, then applies the named controller to the icon animator, and also to the tile animator
	/// when isHexTileAnimator is true. This is skipped if ShowHeroInfo ran during the wait. It also
	/// resets the icon's scale and local position.
	/// </summary>
	private IEnumerator DelayStart(float time, string animation,bool isHexTileAnimator = false)
	{
		yield return new WaitForSeconds(time);
		if (!_showInfo)
		{
			animatorFactoty.AnimatorFactory.Instance.GetAnimator(animation,
				delegate (RuntimeAnimatorController _controller)
				{
					if(isHexTileAnimator)
					{
						HexTileAnimator.runtimeAnimatorController = _controller;

					}
					ImgCombatAnimator.runtimeAnimatorController = _controller;
				});
			ImgCombatSpriteRenderer.transform.localScale = _imgCombatScale;
			ImgCombatSpriteRenderer.transform.localPosition = Vector3.zero;

		}
	}

	public void AddBlock(SiteBarrier siteBarrier)
	{
		// A cell holds at most one block; any child under BlockPos means one is already placed.
		if (BlockPos.transform.childCount>0)
		{
			return;
		}
		
		// Reuses the BlockBase component on BlockPos if one exists, and adds one only for the
		// first block.
		var blockBase = BlockPos.gameObject.GetComponent<BlockBase>();
		if (blockBase == null)
		{
			blockBase = BlockPos.gameObject.AddComponent<BlockBase>();
		}
		blockBase.Create(siteBarrier, BlockPos);
	}

	//可以召唤
	
	public void AvailableSummonTile()
	{
		// Shows the tile overlay with the summon sprite and the loop animation, leaving the icon
		// and the direction state as they are.
		textureFactory.TextureFactory.Instance.GetTexture<Sprite>("battle_endless_tile_summon",_sp => { HexTileSpriteRenderer.sprite = _sp; });
		HexTileSpriteRenderer.transform.parent.gameObject.SetActive(true);
		HexTileSpriteRenderer.color = Color.white;
		
		animatorFactoty.AnimatorFactory.Instance.GetAnimator(HexCellLoopAnimation,
			delegate(RuntimeAnimatorController _controller)
			{
				HexTileAnimator.runtimeAnimatorController = _controller;
			
			});
	}
	
	public void ShowHeroInfo()
	{
		// Setting the flag first keeps a pending DelayStart from overriding this display. Scale
		// one replaces the recorded icon scale until the next direction change.
		_showInfo = true;
		textureFactory.TextureFactory.Instance.GetTexture<Sprite>("battle_endless_tile_heroinfo", _sp => { ImgCombatSpriteRenderer.sprite = _sp; });
		ImgCombatSpriteRenderer.color = Color.white;
		ImgCombatSpriteRenderer.transform.localScale = Vector3.one;
		ImgCombatSpriteRenderer.transform.parent.gameObject.SetActive(true);
		
		animatorFactoty.AnimatorFactory.Instance.GetAnimator(HexCellLoopAnimation,
			delegate(RuntimeAnimatorController _controller)
			{
				ImgCombatAnimator.runtimeAnimatorController = _controller;

			});
	}
}
