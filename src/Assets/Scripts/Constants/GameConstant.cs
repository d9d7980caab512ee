/*
 * Wraps an obstacle model used in the fight scene. Create asks the object factory for a model
 * named by the barrier resource's animation, and the factory's callback parents it, puts it on the
 * "Fight" layer, caches its ModelCollect and child Animator, and then builds an EffectController.
 * Model, the point getters and animation playback all depend on that callback having run first.
 * The effect hooks only write log lines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BlockBase : MonoBehaviour {

	private GameObject _blockModel;

	private Animator _blockAnimator;

	private Transform _topCenterPoint;

	private Transform _bottomCenterPoint;

	private Transform _middleCenterPoint;

	private ModelCollect _modelCollect;

	private EffectController _effectController;

	/// <summary>
	/// 角色模型
	/// </summary>
	/// <value>模型.</value>
	public GameObject Model {
		get {
			return _blockModel;
		}
	}

	public Transform TopCenterPoint {
		get {
			// The child is looked up by name and cached, index 3 of EffectRoleContainersName here,
			// 1 for bottom and 2 for middle. If Find returns null, the lookup is repeated on the
			// next access.
			if (_topCenterPoint == null) {
				_topCenterPoint = _blockModel.transform.Find(GameConstant.EffectRoleContainersName [3]);
			}
			return _topCenterPoint;
		}
	}

	public Transform BottomCenterPoint {
		get {
			if (_bottomCenterPoint == null) {
				_bottomCenterPoint = _blockModel.transform.Find(GameConstant.EffectRoleContainersName [1]);
			}
			return _bottomCenterPoint;
		}
	}

	public Transform MiddleCenterPoint {
		get {
			if (_middleCenterPoint == null) {
				_middleCenterPoint = _blockModel.transform.Find(GameConstant.EffectRoleContainersName [2]);
			}
			return _middleCenterPoint;
		}
	}


	/// <summary>
	/// 创建障碍物
	/// </summary>
	/// <param name="siteBarrier">Site barrier.</param>
	/// <param name="parentT">Parent t.</param>
	public void Create(SiteBarrier siteBarrier, Transform parentT) {
		// Runs only once the model has been loaded, so the EffectController is built around a
		// BlockBase whose model and components are already set.
		System.Action _cb = delegate () {
			_effectController = new EffectController (this);
		};
		// 创建角色Mesh

		CreateModel(siteBarrier.resource.animation, parentT, _cb);
	}

	/// <summary>
	/// 创建障碍物模型
	/// </summary>
	/// <param name="modelName">Model name.</param>
	/// <param name="parentT">Parent t.</param>
	/// <param name="_cb">回调</param>
	private void CreateModel(string modelName, Transform parentT, System.Action _cb) {
		System.Action<GameObject> _modelCb = delegate(GameObject obj) {
			// Passing false keeps the model's local values, and the three resets that follow put
			// it exactly at the parent's origin with unit scale and no rotation.
			obj.transform.SetParent(parentT, false);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			TransfromUtils.SetTransforLayer(obj, "Fight", true);
			_blockModel = obj;

			_modelCollect = obj.GetComponent<ModelCollect>();
			_blockAnimator = obj.GetComponentInChildren<Animator>();
			_cb();
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject(modelName, _modelCb);
	}

	private void SetRoleAnimator() {
		// Wraps the current controller and maps each clip whose name matches a state clip to the
		// ModelCollect clip of that name, then swaps the override in.
		AnimatorOverrideController _animatorOverrideController = new AnimatorOverrideController();
		_animatorOverrideController.runtimeAnimatorController = _blockAnimator.runtimeAnimatorController;
		foreach (AnimationClip clip in _modelCollect.animationClips) {  
			_animatorOverrideController[clip.name] = clip;  
		}  
		_blockAnimator.runtimeAnimatorController = _animatorOverrideController;
	}

	/// <summary>
	/// 动画播放
	/// </summary>
	/// <param name="name">Name.</param>
	public void PlayAnimationByName(string name, float normalizedTime = float.NegativeInfinity) {
		// A zero fade switches at once on layer 0. NegativeInfinity leaves the start time to
		// Unity's default.
		_blockAnimator.CrossFade(name, 0f, 0, normalizedTime);
	}

	/// <summary>
	/// 受到伤害.
	/// </summary>
	/// <param name="skillPro">Skill pro.</param>
	public void EffectHurt(BaseProcess skillPro) {
		Log.Debug("<color=green>EffectHurt</color>");
	}

	/// <summary>
	/// 被打击.
	/// </summary>
	/// <param name="skillPro">Skill pro.</param>
	public void EffectStrike(BaseProcess skillPro) {
		Log.Debug("<color=green>EffectStrike</color>");
	}

	/// <summary>
	/// 结束特效.
	/// </summary>
	/// <param name="skillPro">Skill pro.</param>
	public void EffectEnd(BaseProcess skillPro) {
		Log.Debug("<color=green>EffectEnd</color>");
	}

	public void WaitOrDenfenseEffectEnd() {
	}

	private void FixedUpdate() {
	}
}
