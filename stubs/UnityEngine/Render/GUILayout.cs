// Stand-in for UnityEngine: the immediate-mode GUI draws nothing headless.
namespace UnityEngine
{
    public class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
