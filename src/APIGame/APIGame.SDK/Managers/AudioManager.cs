using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using assetManager;

/// <summary>
/// 音频管理器: one background music track at a time, and the sound effects, each played in a group
/// (a role's id, or the effect's own name) so that it can be stopped again.
/// The player's music and sound switches are kept in PlayerPrefs. Clips are loaded by name through the asset manager;
/// the audio sources sit on an "AudioManager" object under APIGame's, and delays and fades run as its coroutines.
/// </summary>
public class AudioManager
{
    private const string PREFS_KEY_BGM_OPEN = "PREFS_KEY_BGM_OPEN";
    private const string PREFS_KEY_SOUND_FX_OPEN = "PREFS_KEY_SOUND_FX_OPEN";
    //音乐音量渐变: seconds to fade over the whole range
    private const float BGM_FADE_TIME = 1f;

    /// <summary>
    /// 一个播放中(或等待延时)的音效
    /// </summary>
    private class SoundFx
    {
        public string group;
        public string name;
        public bool loop;
        public float delay;
        public AudioSource source;
    }

    private GameObject _gameObject;
    private AudioSource _bgmSource;
    private string _bgmName;
    private float _bgmTargetVolume = 1f;
    private Coroutine _bgmFade;

    private readonly List<SoundFx> _soundFxList = new List<SoundFx>();
    private readonly List<AudioSource> _freeSources = new List<AudioSource>();

    public AudioManager()
    {
        _gameObject = new GameObject("AudioManager");
        if (Game.Mono != null)
        {
            _gameObject.transform.SetParent(Game.Mono.transform, false);
        }
        _bgmSource = _gameObject.AddComponent<AudioSource>();
        _bgmSource.loop = true;
        _bgmSource.mute = !isBGMOpen;
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public bool isBGMOpen
    {
        get { return PlayerPrefs.GetInt(PREFS_KEY_BGM_OPEN, 1) == 1; }
    }

    /// <summary>
    /// 音效开关
    /// </summary>
    public bool isSoundFxOpen
    {
        get { return PlayerPrefs.GetInt(PREFS_KEY_SOUND_FX_OPEN, 1) == 1; }
    }

    //==========================背景音乐==========================

    /// <summary>
    /// 播放背景音乐; the track already playing goes on, a new one starts at full volume.
    /// </summary>
    public void PlayBGM(string name, bool loop = true)
    {
        if (name == _bgmName && _bgmSource.isPlaying)
        {
            _bgmSource.loop = loop;
            return;
        }
        _bgmName = name;
        _bgmSource.Stop();
        _bgmSource.loop = loop;
        _bgmSource.volume = 1f;
        _bgmTargetVolume = 1f;
        StopFade();
        AssetManager.Instance.GetAsset<AudioClip>(name, (AudioClip clip) =>
        {
            if (_bgmName != name || _bgmSource == null)
            {
                return;
            }
            _bgmSource.clip = clip;
            _bgmSource.Play();
        });
    }

    public void PauseBGM(string name)
    {
        if (name == _bgmName)
        {
            _bgmSource.Pause();
        }
    }

    public void UnPauseBGM(string name)
    {
        if (name == _bgmName)
        {
            _bgmSource.UnPause();
        }
    }

    /// <summary>
    /// 设置背景音乐音量, at once or fading to it.
    /// </summary>
    public void SetBGMVolume(float volume, bool fade = true)
    {
        _bgmTargetVolume = Mathf.Clamp01(volume);
        StopFade();
        if (fade && Game.Mono != null)
        {
            _bgmFade = Game.Mono.StartCoroutine(FadeBGM());
        }
        else
        {
            _bgmSource.volume = _bgmTargetVolume;
        }
    }

    private IEnumerator FadeBGM()
    {
        while (!Mathf.Approximately(_bgmSource.volume, _bgmTargetVolume))
        {
            yield return null;
            _bgmSource.volume = Mathf.MoveTowards(_bgmSource.volume, _bgmTargetVolume, Time.unscaledDeltaTime / BGM_FADE_TIME);
        }
        _bgmSource.volume = _bgmTargetVolume;
        _bgmFade = null;
    }

    private void StopFade()
    {
        if (_bgmFade != null)
        {
            if (Game.Mono != null)
            {
                Game.Mono.StopCoroutine(_bgmFade);
            }
            _bgmFade = null;
        }
    }

    /// <summary>
    /// 背景音乐开关: the music goes on silently while it is off.
    /// </summary>
    public void SetBGMSetting(bool open)
    {
        PlayerPrefs.SetInt(PREFS_KEY_BGM_OPEN, open ? 1 : 0);
        PlayerPrefs.Save();
        _bgmSource.mute = !open;
    }

    //==========================音效==========================

    /// <summary>
    /// 音效开关: turning it off stops the effects playing.
    /// </summary>
    public void SetSoundFxSetting(bool open)
    {
        PlayerPrefs.SetInt(PREFS_KEY_SOUND_FX_OPEN, open ? 1 : 0);
        PlayerPrefs.Save();
        if (!open)
        {
            for (int i = _soundFxList.Count - 1; i >= 0; i--)
            {
                Release(_soundFxList[i]);
            }
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="group">音效组: what StopSoundFx names to stop it</param>
    /// <param name="name">音效名</param>
    /// <param name="loop">循环, until stopped</param>
    /// <param name="delay">延时(秒)</param>
    public void PlaySoundFx(string group, string name, bool loop = false, float delay = 0f)
    {
        Play(group, name, loop, delay);
    }

    /// <summary>
    /// 播放角色音效
    /// </summary>
    /// <param name="roleId">角色: the group the sound is stopped by</param>
    /// <param name="animation">角色的动画资源, which holds its clips (the asset manager finds clips by name)</param>
    /// <param name="audioName">音效名</param>
    public void PlayRoleSoundFx(string roleId, string animation, string audioName, bool loop, float delay = 0f)
    {
        Play(roleId, audioName, loop, delay);
    }

    /// <summary>
    /// 停止音效: every sound of that name in the group.
    /// </summary>
    public void StopSoundFx(string group, string name)
    {
        for (int i = _soundFxList.Count - 1; i >= 0; i--)
        {
            SoundFx fx = _soundFxList[i];
            if (fx.group == group && fx.name == name)
            {
                Release(fx);
            }
        }
    }

    private void Play(string group, string name, bool loop, float delay)
    {
        if (!isSoundFxOpen || string.IsNullOrEmpty(name))
        {
            return;
        }
        SoundFx fx = new SoundFx();
        fx.group = group;
        fx.name = name;
        fx.loop = loop;
        fx.delay = Mathf.Max(0f, delay);
        fx.source = GetSource();
        fx.source.loop = loop;
        fx.source.volume = 1f;
        _soundFxList.Add(fx);
        AssetManager.Instance.GetAsset<AudioClip>(name, (AudioClip clip) =>
        {
            if (!_soundFxList.Contains(fx))
            {
                return;
            }
            if (clip == null || Game.Mono == null)
            {
                Release(fx);
                return;
            }
            fx.source.clip = clip;
            Game.Mono.StartCoroutine(PlayFx(fx));
        });
    }

    /// <summary>
    /// 延时后播放; a sound that does not loop is done when its clip has run out.
    /// </summary>
    private IEnumerator PlayFx(SoundFx fx)
    {
        if (fx.delay > 0f)
        {
            yield return new WaitForSeconds(fx.delay);
        }
        if (!_soundFxList.Contains(fx))
        {
            yield break;
        }
        fx.source.Play();
        if (fx.loop)
        {
            yield break;
        }
        yield return new WaitForSeconds(fx.source.clip.length);
        if (_soundFxList.Contains(fx))
        {
            Release(fx);
        }
    }

    private AudioSource GetSource()
    {
        if (_freeSources.Count > 0)
        {
            AudioSource source = _freeSources[_freeSources.Count - 1];
            _freeSources.RemoveAt(_freeSources.Count - 1);
            return source;
        }
        return _gameObject.AddComponent<AudioSource>();
    }

    private void Release(SoundFx fx)
    {
        _soundFxList.Remove(fx);
        fx.source.Stop();
        fx.source.clip = null;
        _freeSources.Add(fx.source);
    }
}
