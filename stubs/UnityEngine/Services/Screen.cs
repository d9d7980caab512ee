// Stand-in for UnityEngine: Screen, a fixed phone held upright (1080 x 1920).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
