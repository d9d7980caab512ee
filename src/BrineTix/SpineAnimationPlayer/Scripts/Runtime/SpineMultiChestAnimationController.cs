/*
 * Specialises the chest controller for a chest whose reward is a list of cards. Every Play
 * override repeats the base class's parameter and effect logic but goes through the animator
 * property, so the Animator is fetched lazily even when a Play method is called without
 * ChangeChestState. OpenChest and PopChest pass the whole chestCardVos list to
 * OneOfTwoRefreshCardCallbcak; the single-card event and chestCardVo are not used by these
 * overrides.
 */
using UnityEngine;
using System;
 
using System.Collections.Generic;

public class OneOfTwoChestAnimationController: ChestAnimationController
{
	//打开状态的回调
    public event Action<List<ChestCardVO>> OneOfTwoRefreshCardCallbcak;

    /// <summary>
    /// OpenChest and PopChest return without raising the list event while this is null.
    /// </summary>
    public List<ChestCardVO> chestCardVos;

    private SkinnedMeshRenderer[] _chestSkinnedMeshRenderers;

    public override void PlayIdle(){
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
        // Uses the property rather than the base field, so this works before any ChangeChestState
        // call has cached the Animator.
        animator.SetBool("idle", true);
        animator.SetBool("open", false);
        animator.SetBool("opened", false);
        animator.SetBool("empty", false);
        animator.SetBool("unlocked", false);
    }

    public override void PlayUnlocked(){
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
        animator.SetBool("unlocked", true);
        animator.SetBool("empty", false);
    }

    public override void PlayOpen(){
        if (IsLast) {
            animator.SetBool ("opened", false);
        }else{
            animator.SetBool ("opened", true);
        }

        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
        animator.SetBool("idle", false);
        animator.SetBool("open", true);
        animator.SetBool("empty", true);
    }

    public override void PlayOpened(){
        animator.SetBool("opened", true);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same order as the base: bools first, then the pop trigger, with the state field set straight
    /// to opened so the setter does not dispatch again.
    /// </summary>
    public override void PlayPop()
    {
        if (IsLast)
        {
            animator.SetBool("empty", true);
            animator.SetBool("opened", false);
        }
        else
        {
            animator.SetBool("empty", false);
            animator.SetBool("opened", true);
            ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
        }
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
        _chestState = ChestState.opened;
        animator.SetTrigger("pop");
    }

    public override void PlayEmpty(){
        animator.SetBool("empty", true);
        animator.SetBool("unlocked", false);
        animator.SetBool("idle", true);
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(false);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns before showing any effect when there is no card list.
    /// </summary>
    public override void OpenChest(){
        if (chestCardVos == null) {
            return;
        }
        ChestOpenEffectPos.GetChild(0).gameObject.SetActive(true);
        ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(true);
        if(ChestEmptyStandPos!=null)
        {
            ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
        }
        OneOfTwoRefreshCardCallbcak(chestCardVos);
    }
    public override void PopChest(){
        // The last chest's empty and stand effects are hidden before the null check, so this
        // happens even without card data.
        if(IsLast){
            ChestEmptyEffectPos.GetChild(0).gameObject.SetActive(false);
            if(ChestEmptyStandPos!=null)
            {
                ChestEmptyStandPos.GetChild(0).gameObject.SetActive(false);
            }
        }
        if (chestCardVos == null) {
            return;
        }
        OneOfTwoRefreshCardCallbcak(chestCardVos);
    }
}
