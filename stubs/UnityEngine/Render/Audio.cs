// Stand-in for UnityEngine: an audio source, the sound output a video player is pointed at; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
