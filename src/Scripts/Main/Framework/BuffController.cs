/*
 * Tracks the buff effect objects attached to one role, keyed by string, and loads them
 * asynchronously from an effect asset or a model name. Each add reserves its key with an empty
 * placeholder object; the load callback then replaces it, or gives up if the key was removed in
 * the meantime. Loaded effects are positioned and layered. Halo effects go into a list whose
 * entries are shown one at a time by a rotating coroutine run on the role. Buff animation states
 * are driven by name, and end-of-animation events return through BuffAnimatorController to the
 * role's animation callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using gameObjectFactory;
using assetManager;
using Random = UnityEngine.Random;

public class BuffController 
{
    /// <summary>
    /// Maps each key to its buff object. While a load is pending the value is the placeholder, so
    /// ContainsKey is true whether or not the buff has loaded.
    /// </summary>
    private Dictionary<string, GameObject> _roleBuff = new Dictionary<string, GameObject>();

    /// <summary>
    /// Halo effects in display order. Only the entry at _currentIndex is shown by the rotation;
    /// later arrivals are hidden when added.
    /// </summary>
    private List<GameObject> _haloList = new List<GameObject>();
    private int _currentIndex = 0;
    private RoleBase _roleBase = null;

    public BuffController(RoleBase roleBase)
    {
        _roleBase = roleBase;
    }

    /// <summary>
    /// Ignores a key that is already present. Fetches the effect asset named by buffConfig through
    /// AssetManager. The callback instantiates the asset's prefab under a parent chosen from its
    /// binding settings, applies scale, records halos and starts the effect's sound.
    /// </summary>
    public void AddBuffByAsset(string key, string buffConfig, float scale = 1.0f)
    {
        if (_roleBuff.ContainsKey(key))
        {
            return;
        }
        // Reserves the key at once, so a second add before loading finishes is ignored and
        // RemoveBuff can cancel the pending load by deleting the key.
        _roleBuff.Add(key, new GameObject());

        Action<EffectScriptableObject> loadSuccessCallBack = delegate (EffectScriptableObject effectScriptableObject) {
            // The callback can run after the role is gone or the buff has been removed. In either
            // case nothing is instantiated.
            if (_roleBase == null || _roleBase.gameObject == null)
            {
                return;
            }
            if (!_roleBuff.ContainsKey(key))
            {
                return;
            }
            // BoneRoot binding searches the role's hierarchy for the named bone. Any other binding
            // looks up a container under the model, by the name listed at the enum's integer
            // value.
            Transform parent = effectScriptableObject.BindingRoot == EffectBindingRoot.BoneRoot ? TransfromUtils.FindChild(_roleBase.transform, effectScriptableObject.BoneRoot) : _roleBase.Model.transform.Find(GameConstant.EffectRoleContainersName[(int)effectScriptableObject.BindingRoot]);
            // The parent's local rotation and scale are reset before instantiating, so they do not
            // distort the effect.
            parent.transform.localRotation = Quaternion.identity;
            parent.transform.localScale = Vector3.one;
            GameObject buff = UnityEngine.Object.Instantiate(effectScriptableObject.EffectPrefab, parent);
            BuffAnimatorController buffAnimatorController = buff.AddComponent<BuffAnimatorController>();

            // Lets animation events on the effect reach attack_end, summon_end and defense_end in
            // this class.
            buffAnimatorController.eventReceiver = this ;

            SettingEffectByEffectType(buff.transform, effectScriptableObject.EffectType, scale);
            SettingEffectByDetailType(key, buff, effectScriptableObject.EffectDetailType);

            // Destroys the placeholder reserved at add time before storing the real object under
            // the key.
            GameObject buffGameObject;
            _roleBuff.TryGetValue(key, out buffGameObject);
            if (buffGameObject != null)
            {
                UnityEngine.Object.Destroy(buffGameObject);
            }
            _roleBuff[key] = buff;
            _roleBase.StartCoroutine(OnPlaySound(buffConfig));
        };
        AssetManager.Instance.GetAsset<EffectScriptableObject>(buffConfig, loadSuccessCallBack);
    }

    /// <summary>
    /// Loads a model by name and parents it under the given transform. It then overrides the
    /// model's animator clips from its ModelCollect component and plays animationName. This path
    /// does not add a BuffAnimatorController.
    /// </summary>
    public void AddBuffByGameobject(string key, string buffObj, string animationName, Transform parent)
    {
        if (_roleBuff.ContainsKey(key))
        {
            return;
        }
        _roleBuff.Add(key, new GameObject());

        Action<GameObject> loadSuccessCallBack = delegate (GameObject model) {
            if (_roleBase == null || _roleBase.gameObject == null)
            {
                return;
            }
            // The buff was removed while loading. The model was already created for this call, so
            // it is destroyed here instead of being kept.
            if (!_roleBuff.ContainsKey(key))
            {
                if (model != null)
                {
                    UnityEngine.Object.Destroy(model);
                }

                return;
            }
            
            // Passing false keeps the local position, rotation and scale relative to the new
            // parent instead of preserving world placement.
            model.transform.SetParent(parent, false);

            TransfromUtils.SetTransforLayer(model, "Fight", true);
            Animator animtor = model.GetComponent<Animator>();
            if (animtor == null)
            {
                animtor = model.AddComponent<Animator>();
            }


            ModelCollect collect = model.GetComponent<ModelCollect>();            
            // Wraps the existing controller and replaces each original clip whose name matches a
            // clip in ModelCollect, so the states play the model's own clips.
            AnimatorOverrideController newtor = new AnimatorOverrideController();
            newtor.runtimeAnimatorController = animtor.runtimeAnimatorController;
            foreach (AnimationClip clip in collect.animationClips)
            {                
                newtor[clip.name] = clip;                
            }
            animtor.runtimeAnimatorController = newtor;
            
            animtor.Play(animationName, 0, 0);

            GameObject buffGameObject;
            _roleBuff.TryGetValue(key, out buffGameObject);
            if (buffGameObject != null)
            {
                UnityEngine.Object.Destroy(buffGameObject);
            }
            _roleBuff[key] = model;
            // Uses the model name as the sound config name.
            _roleBase.StartCoroutine(OnPlaySound(buffObj));
        };
        GameObjectFactory.Instance.GetGameObject(buffObj, loadSuccessCallBack);
    }

    public void SetBuffVisible(string buffCode, bool visible)
    {
        if (!_roleBuff.ContainsKey(buffCode))
        {
            return;
        }
        if (_roleBuff.ContainsKey(buffCode))
        {
            GameObject buffObj;
            _roleBuff.TryGetValue(buffCode, out buffObj);
            buffObj.SetActive(visible);
        }
    }

    /// <summary>
    /// Logs an error for an unknown key. Otherwise it maps the state to the matching animation
    /// state name.
    /// </summary>
    public void SetBuffState(string buffCode, BuffState buffState)
    {
        if (!_roleBuff.ContainsKey(buffCode))
        {
            Log.Error("角色没有buff setState", buffCode);
            return;
        }

        // BuffState values other than these three do nothing.
        switch(buffState)
        {
            case BuffState.attack:
                PlayAttack(buffCode);
                break;
            case BuffState.defense:
                PlayDefense(buffCode);
                break;
            case BuffState.summon:
                PlaySummon(buffCode);
                break;
        }
    }

    public void PlayBuffAnimation(string buffCode, string animationName)
    {
        if(_roleBuff.ContainsKey(buffCode))
        {
            GameObject buffObj;
            _roleBuff.TryGetValue(buffCode, out buffObj);
            Animator animator = buffObj.GetComponent<Animator>();
            if (null != animator)
            {
                animator.Play(animationName, 0, 0);
            }
        }
    }

    public void PlaySummon(string buffCode)
    {
        if (_roleBuff.ContainsKey(buffCode))
        {
            GameObject buffObj;
            _roleBuff.TryGetValue(buffCode, out buffObj);
            Animator animator = buffObj.GetComponent<Animator>();
            if(null != animator)
            {
                // A zero transition duration on layer 0 switches to the state at once.
                animator.CrossFade("summon", 0, 0, Mathf.NegativeInfinity);
            }
        }
    }

    public void PlayAttack(string buffCode)
    {
        if (_roleBuff.ContainsKey(buffCode))
        {
            GameObject buffObj;
            _roleBuff.TryGetValue(buffCode, out buffObj);
            Animator animator = buffObj.GetComponent<Animator>();
            if (null != animator)
            {
                animator.CrossFade("attack", 0, 0, Mathf.NegativeInfinity);
            }
        }
    }

    public void PlayDefense(string buffCode)
    {
        if (_roleBuff.ContainsKey(buffCode))
        {
            GameObject buffObj;
            _roleBuff.TryGetValue(buffCode, out buffObj);
            Animator animator = buffObj.GetComponent<Animator>();
            if (null != animator)
            {
                animator.CrossFade("defense", 0, 0, Mathf.NegativeInfinity);
            }
        }
    }

    /// <summary>
    /// Also cancels a pending load. Removing the key makes the load callback bail out, and the
    /// placeholder is the object destroyed.
    /// </summary>
    public void RemoveBuff(string key)
    {
        if (!_roleBuff.ContainsKey(key))
        {
            return;
        }
        // Removing an entry shifts later halos down, so _currentIndex may then refer to a
        // different halo. StartHalo checks the bound before hiding.
        if (_haloList.Contains(_roleBuff[key]))
        {
            _haloList.Remove(_roleBuff[key]);
        }
        UnityEngine.Object.Destroy(_roleBuff[key]);
        _roleBuff.Remove(key);
    }

    /// <summary>
    /// Destroys every stored object, including placeholders, and empties both collections.
    /// </summary>
    public void RemoveAllBuff()
    {
        foreach(var buff in _roleBuff)
        {
            UnityEngine.Object.Destroy(buff.Value);
        }
        _haloList.Clear();
        _roleBuff.Clear();
        if (_roleBase != null)
        {
            _roleBase.StopCoroutine(StartHalo());
        }
    }

    //战斗buf
    void StartHaloBuff()
    {
        // Advances to the next halo, wrapping to 0, and runs it on the role. With a single halo
        // the index goes from 0 to 1 and wraps back to 0, so that halo repeats. With an empty list
        // the rotation stops.
        if(_haloList.Count > 0)
        {
            _currentIndex++;
            if(_currentIndex >= _haloList.Count)
            {
                _currentIndex = 0;
            }
            if (_roleBase != null)
            {
                _roleBase.StartCoroutine(StartHalo());
            }
        }
    }

    

    /// <summary>
    /// Shows the current halo for the longest main duration among its particle systems plus 2.5
    /// seconds, hides it, then passes on to the next halo. Example: durations of 1.5 and 3 keep it
    /// visible for 5.5 seconds.
    /// </summary>
    IEnumerator StartHalo()
    {
        _haloList[_currentIndex].SetActive(true);
        ParticleSystem[] ps = _haloList[_currentIndex].GetComponentsInChildren<ParticleSystem>();
        float time = 0;
        for (int i = 0; i < ps.Length; i++)
        {
            time = Mathf.Max(time, ps[i].main.duration);
        }

        yield return new WaitForSeconds(time);
        yield return new WaitForSeconds(2.5f);
        // During the wait the list may have shrunk or the object may have been destroyed.
        if(_currentIndex < _haloList.Count && _haloList[_currentIndex] != null)
        {
            _haloList[_currentIndex].SetActive(false);
        }

        // Each halo's coroutine starts the next one, which keeps the rotation going.
        StartHaloBuff();
    }

    /// <summary>
    /// Zeroes local position and rotation and scales uniformly by scale; for example, 2 gives
    /// (2,2,2). The effect type then selects the layer and, for map effects, the rotation.
    /// </summary>
    private void SettingEffectByEffectType(Transform tf, EffectType effectType, float scale)
    {
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;
        tf.localScale = Vector3.one * scale;
        switch (effectType)
        {
            case EffectType.EffectSelfFight:
                break;
            case EffectType.EffectSelfFightUI:
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight", true);
                break;
            case EffectType.EffectSelfMap:
                // Sets the world rotation to match the combat map's fight cell container,
                // overriding the identity rotation set above.
                tf.rotation = CombatLogic.GetInstance().CombatMap.fightCellContainer.rotation;
                TransfromUtils.SetTransforLayer(tf.gameObject, "Fight", true);
                break;
            case EffectType.EffectTargetFight:
                TransfromUtils.SetTransforLayer(tf.gameObject, "FightEffect", true);
                break;
            case EffectType.EffectTargetContainers:
                break;
        }
    }

    /// <summary>
    /// Only halo effects are handled. The first halo starts the rotation; later ones stay hidden
    /// until their turn.
    /// </summary>
    private void SettingEffectByDetailType(string key, GameObject obj, EffectDetailType effectScriptableObject)
    {
        if(effectScriptableObject == EffectDetailType.Halo)
        {
            _haloList.Add(obj);
            if (_haloList.Count == 1)
            {
                StartHaloBuff();
            }
            else
            {
                _haloList[_haloList.Count - 1].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits for the first entry's startTime, then plays every listed clip in the same frame as
    /// role sound effects, using the role's prototype and animation resource. Nothing plays when
    /// the list is null or empty.
    /// </summary>
    private IEnumerator OnPlaySound(string effectConfigName)
    {

        List<EffectAudio> effectAudios = DataHelper.GetEffectAudios(effectConfigName);
        if (effectAudios != null && effectAudios.Count > 0)
        {
            yield return new WaitForSeconds(effectAudios[0].startTime);
               

            for(int i = 0; i < effectAudios.Count; i++)
            {
                APIGame.audioManager.PlayRoleSoundFx(_roleBase.GetRoleData().prototypeId.ToString(), _roleBase.GetRoleResource().animation, effectAudios[i].audioName, false);
            }

            
        }

    }


    /// <summary>
    /// Reached through BuffAnimatorController when a buff's attack animation ends. It forwards the
    /// matching buff constant to the role, as summon_end and defense_end do for their states.
    /// </summary>
    public void attack_end()
    {
        if (_roleBase != null)
        {
            _roleBase.RoleAnimationCallBack(Constant.BUFF_ATTACK_END, null);
        }
    }

    public void summon_end()
    {
        if (_roleBase != null)
        {
            _roleBase.RoleAnimationCallBack(Constant.BUFF_SUMMON_END, null);
        }
    }

    public void defense_end()
    {
        if (_roleBase != null)
        {
            _roleBase.RoleAnimationCallBack(Constant.BUFF_DEFENSE_END, null);
        }
    }
}
