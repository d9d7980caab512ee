// Stand-in for the MediaPlayerCtrl video plugin: a component holding the loaded clip and whether it plays; no video is decoded or drawn.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public GameObject[] m_TargetMaterial;
    public bool m_bAutoPlay = true;
    public bool m_bLoop;

    private string _fileName;
    private PlayerState _state = PlayerState.NotReady;

    private enum PlayerState
    {
        NotReady,
        Ready,
        Playing,
        Stopped
    }

    public void Load(string fileName)
    {
        _fileName = fileName;
        _state = PlayerState.Ready;
        if (m_bAutoPlay)
        {
            Play();
        }
    }

    public void Play()
    {
        if (_state != PlayerState.NotReady)
        {
            _state = PlayerState.Playing;
        }
    }

    public void Stop()
    {
        if (_state == PlayerState.Playing)
        {
            _state = PlayerState.Stopped;
        }
    }

    public void UnLoad()
    {
        _fileName = null;
        _state = PlayerState.NotReady;
    }
}
