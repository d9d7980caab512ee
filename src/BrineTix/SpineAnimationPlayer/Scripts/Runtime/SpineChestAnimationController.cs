/*
 * Drives a chest model's Animator and the effect objects under its bones from a single ChestState
 * value. Assigning ChestState stores the value and calls ChangeChestState, which dispatches to one
 * virtual Play method per state. Each Play method sets Animator bool parameters and switches the
 * first child of the open, empty and stand anchors on or off. IsLast changes which bools the open
 * and pop steps set, and IsShadow hides the open and empty effects after any state change.
 * OpenChest and PopChest hand chestCardVo to RefreshCardCallbcak subscribers.
 */
using UnityEngine;
using System;

public class ChestAnimationController:MonoBehaviour
{
    //打开状态的回调
    public event Action<ChestCardVO> RefreshCardCallbcak;
    public bool IsLast;
    public bool IsShadow;
    public ChestCardVO chestCardVo;

    private SkinnedMeshRenderer[] _chestSkinnedMeshRenderers;

    private Animator _animator;
    /// <summary>
    /// Looks up the Animator on this GameObject the first time it is read while the field is null;
    /// a value assigned through the setter is kept and returned instead.
    /// </summary>
    public Animator animator
    {
        get
        {
            if (_animator==null)
            {
                _animator = GetComponent<Animator>();
                return _animator;
            }
            else
            {
                return _animator;
            }
        }
        set
        {
            _animator = value;
        }
    }

    /// <summary>
    /// Each anchor property runs transform.Find on every read, so a missing path yields null; the
    /// code null-checks only the stand anchor before touching its first child.
    /// </summary>
    public Transform ChestOpenEffectPos {
        get {
            return transform.Find ("Dummy001/Bone_01/Dummy004/ChestOpenEffectPos");
        }
    }

    public Transform ChestEmptyEffectPos {
        get {
            return transform.Find ("Dummy001/Bone_01/Dummy004/ChestEmptyEffectPos");
        }
    }
		
	public Transform ChestEmptyStandPos{
		get{
			return transform.Find("Dummy001/Bone_01/Dummy004/ChestStandEffectPos");
		}
	}

    public SkinnedMeshRenderer[] chestSkinnedMeshRenderers{
        get{
            if(_chestSkinnedMeshRenderers==null)
            {
                _chestSkinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            }
            return _chestSkinnedMeshRenderers;
        }
    }

    /// <summary>
    /// Writing this public field directly changes the state without playing anything; only the
    /// ChestState setter triggers ChangeChestState.
    /// </summary>
    public ChestState _chestState = ChestState.idle;
    public ChestState ChestState
    {
        get {
            return _chestState;
        }
        set {
            _chestState = value;
            ChangeChestState ();
        }
    }

    public void ChangeChestState ()
    {
        // Forces the lazy Animator lookup so the Play methods below, which use the field, do not
        // see null.
        _animator = animator;
        switch (_chestState) {
        case ChestState.unlocked:
            PlayUnlocked ();
            break;
        case ChestState.open:
            PlayOpen ();
            break;
        case ChestState.opened:
            PlayOpened ();
            break;
        case ChestState.pop:
            PlayPop ();
            break;
        case ChestState.empty:
            PlayEmpty ();
            break;
        case ChestState.idle:
            PlayIdle ();
            break;
        case ChestState.stand:
            PlayStand ();
            break;
        }
        // Runs after the state's Play method, so it overrides any open or empty effect that method
        // just switched on.
        if(IsShadow){
            ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
            ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
        }
    }


    public virtual void PlayIdle(){
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
        _animator.SetBool("idle", true);
        _animator.SetBool("open", false);
        _animator.SetBool("opened", false);
        _animator.SetBool("empty", false);
        _animator.SetBool("unlocked", false);
    }

    public virtual void PlayUnlocked(){
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
        _animator.SetBool("unlocked", true);
        _animator.SetBool("empty", false);
    }
	
	public virtual void PlayStand(){
		ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
		ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(true);
		}
		_animator.SetBool("idle", false);
		_animator.SetBool("stand", true);
		_animator.SetBool("open", false);
		_animator.SetBool("opened", false);
		_animator.SetBool("empty", false);
		_animator.SetBool("unlocked", false);
	}

    /// <summary>
    /// A non-last chest sets opened together with open, while the last chest leaves opened false;
    /// empty is set true in both cases.
    /// </summary>
    public virtual void PlayOpen(){
		if (IsLast) {
			_animator.SetBool ("opened", false);
		}else{
			_animator.SetBool ("opened", true);
		}

		ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
		_animator.SetBool("idle", false);
        _animator.SetBool("open", true);
        _animator.SetBool("empty", true);
    }

    public virtual void PlayOpened(){
        _animator.SetBool("opened", true);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
    }

    public virtual void PlayPop()
    {
        if (IsLast)
        {
            _animator.SetBool("empty", true);
            _animator.SetBool("opened", false);
        }
        else
        {
            _animator.SetBool("empty", false);
            _animator.SetBool("opened", true);
            ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
        }
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
        // Written to the field rather than the property, so no second dispatch happens, and
        // ChestState reads opened once the pop trigger has been set.
        _chestState = ChestState.opened;
        _animator.SetTrigger("pop");
    }

    /// <summary>
    /// Sets idle and empty together, unlike PlayIdle, which clears empty.
    /// </summary>
    public virtual void PlayEmpty(){
        _animator.SetBool("empty", true);
        _animator.SetBool("unlocked", false);
        _animator.SetBool("idle", true);
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// With no card data it returns before any effect is switched on; otherwise the open and empty
    /// effects are shown and the card goes to the subscribers.
    /// </summary>
    public virtual void OpenChest(){
        if (chestCardVo == null) {
            return;
        }
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(true);
		ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
		if(ChestEmptyStandPos!=null)
		{
			ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
		}
        RefreshCardCallbcak(chestCardVo);
    }
    public virtual void PopChest(){
        // For the last chest the empty and stand effects are hidden even when chestCardVo is null,
        // because the null check comes after this block.
        if(IsLast){
            ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
			if(ChestEmptyStandPos!=null)
			{
				ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
			}
        }
		if (chestCardVo == null) {
            return;
        }
        RefreshCardCallbcak(chestCardVo);
    }
}
