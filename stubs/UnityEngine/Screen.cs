// Stand-in for UnityEngine.Screen (the screen size, set by the host).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}
