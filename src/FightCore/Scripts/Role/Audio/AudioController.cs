using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色音效控制器: plays the sounds configured for a role's (or trap's) animations (role_audio rows of its resource)
/// while its animation states run, and stops them again.
/// </summary>
public class AudioController
{
    private RoleBase _roleBase;
    private TrapBase _trapBase;
    private Dictionary<string, List<ActorAudio>> _dictionary;//动作对应的音效
    private List<ActorAudio> _playedAudio;//当前动作已经播放的音效
    private List<ActorAudio> _playingAudio;//播放过还没停止的音效
    private string _currentAnimation;
    private float _enterTime;

    private AudioController()
    {

    }

    public AudioController(RoleBase roleBase)
    {
        _roleBase = roleBase;
        Init(_roleBase.GetRoleResource());
    }

    public AudioController(TrapBase trapBase)
    {
        _trapBase = trapBase;
        Init(_trapBase.GetRoleResource());
    }

    private void Init(Resource resource)
    {
        _dictionary = new Dictionary<string, List<ActorAudio>>();
        _playedAudio = new List<ActorAudio>();
        _playingAudio = new List<ActorAudio>();

        if (resource == null || string.IsNullOrEmpty(resource.code))
        {
            return;
        }
        var audios = DataHelper.GetActorAudios(resource.code);
        if (audios == null)
        {
            return;
        }
        foreach (var audio in audios)
        {
            if (string.IsNullOrEmpty(audio.animName) || string.IsNullOrEmpty(audio.audioName))
            {
                continue;
            }
            if (!_dictionary.ContainsKey(audio.animName))
            {
                _dictionary.Add(audio.animName, new List<ActorAudio>());
            }
            _dictionary[audio.animName].Add(audio);
        }
        foreach (var list in _dictionary.Values)
        {
            list.Sort((a, b) => a.sn.CompareTo(b.sn));
        }
    }

    /// <summary>
    /// 音效分组: the role's id, as the combat stops its sounds by; a trap's sounds go by their own names.
    /// </summary>
    private string GetGroup(ActorAudio audio)
    {
        if (_roleBase != null && _roleBase.GetRoleData() != null)
        {
            return _roleBase.GetRoleData().id.ToString();
        }
        return audio.audioName;
    }

    private Resource GetResource()
    {
        return _roleBase != null ? _roleBase.GetRoleResource() : _trapBase.GetRoleResource();
    }

    public void OnStateEnter(Animator animator, AnimatorStateInfo info)
    {
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null)
        {
            return;
        }

        _currentAnimation = animationName;
        _enterTime = Time.time;
        _playedAudio.Clear();
    }

    /// <summary>
    /// 动作进行中: each sound of the action starts once its start time (seconds into the action) has come.
    /// </summary>
    public void OnStateUpdate(Animator animator, AnimatorStateInfo info)
    {
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null || animationName != _currentAnimation)
        {
            return;
        }

        List<ActorAudio> audios;
        if (!_dictionary.TryGetValue(animationName, out audios))
        {
            return;
        }

        float passed = Time.time - _enterTime;
        foreach (var audio in audios)
        {
            if (_playedAudio.Contains(audio) || passed < audio.startTime)
            {
                continue;
            }
            _playedAudio.Add(audio);
            if (!_playingAudio.Contains(audio))
            {
                _playingAudio.Add(audio);
            }
            APIGame.audioManager.PlayRoleSoundFx(GetGroup(audio), GetResource().animation, audio.audioName, audio.loop != 0);
        }
    }

    /// <summary>
    /// 动作结束: looping sounds and those cut off with the action (cutOff != 0) stop; the others play to their end.
    /// </summary>
    public void OnStateExit(Animator animator, AnimatorStateInfo info)
    {
        string animationName = RoleBase.GetAnimStringBy(info);

        if (animationName == null)
        {
            return;
        }

        List<ActorAudio> audios;
        if (_dictionary.TryGetValue(animationName, out audios))
        {
            foreach (var audio in audios)
            {
                if ((audio.loop != 0 || audio.cutOff != 0) && _playingAudio.Contains(audio))
                {
                    _playingAudio.Remove(audio);
                    APIGame.audioManager.StopSoundFx(GetGroup(audio), audio.audioName);
                }
            }
        }

        if (animationName == _currentAnimation)
        {
            _currentAnimation = null;
            _playedAudio.Clear();
        }
    }

    /// <summary>
    /// 停止所有角色音效
    /// </summary>
    public void OnStopAllAudio()
    {
        foreach (var audio in _playingAudio)
        {
            APIGame.audioManager.StopSoundFx(GetGroup(audio), audio.audioName);
        }
        _playingAudio.Clear();
        _playedAudio.Clear();
    }
}
