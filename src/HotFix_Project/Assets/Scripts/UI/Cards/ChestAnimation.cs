/*
 * Loads a chest model under an anchor and renders it with this object's camera, keeping one
 * ChestAnimationController for the current model.
 */
using System;
using System.Collections;
using UnityEngine;
using gameObjectFactory;

public class ChestAnimation : CustormComponent
{
	private Camera _rtCamera;

	public ChestAnimationController _chestAC;

    private GameObject _chestPos;

	public ChestAnimation ()
	{
	}

    protected override void InitComponent()
    {
        _rtCamera = GetComponent<Camera>();
        _chestPos = uiComponents.objs[0];
        // Builds a mask with only the FontUI layer's bit set, matching the layer given to loaded
        // models below.
        _rtCamera.cullingMask = (int)Math.Pow(2, LayerMask.NameToLayer("FontUI"));
    }

    public void UpdateAnimation(string animationName,Action _cb = null)
    {
        // The previous model is destroyed before the new one is requested, so only one chest sits
        // under the anchor.
        if (_chestAC != null)
        {
            GameObject.Destroy(_chestAC.gameObject);
        }

        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(animationName, (obj) =>
        {
            obj.transform.SetParent(_chestPos.transform, false);
            TransfromUtils.SetTransforLayer(obj, "FontUI", true);
            var animator = obj.GetComponent<Animator>();
            _chestAC = obj.AddComponent<ChestAnimationController>() ;
            _chestAC.animator = animator;
            _chestAC.ChestState = ChestState.idle;
            if (_cb!=null)
            {
                _cb();
            }
        });
    }

    public void PlayAnimation(ChestState state)
    {	
        // Applies the state one frame later on Game.Mono's coroutine runner; if no controller
        // exists by then, the state is dropped.
        Game.Mono.StartCoroutine(NexFrame(state));
    }

    IEnumerator NexFrame(ChestState state)
    {
        yield return null;
		if (_chestAC != null)
		{
			_chestAC.ChestState = state;
		}
    }

}
