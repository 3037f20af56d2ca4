// Stand-in for the Unity engine (not Unity's code): the display's size, modes and full-screen flag.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        // What the host gave with SetModes; ResetState returns to it.
        static Resolution[] modes = { new Resolution { width = 1280, height = 720 } };
        static int startWidth = 1280, startHeight = 720;
        static bool startFull;

        static int currentWidth = 1280, currentHeight = 720;

        public static int width { get { return currentWidth; } }
        public static int height { get { return currentHeight; } }
        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentWidth = width;
            currentHeight = height;
            fullScreen = fullscreen;
        }

        // Host: the modes the display offers and the size it starts in.
        public static void SetModes(Resolution[] displayModes, int width, int height, bool full)
        {
            modes = (Resolution[])displayModes.Clone();
            startWidth = width;
            startHeight = height;
            startFull = full;
            ResetState();
        }

        internal static void ResetState()
        {
            currentWidth = startWidth;
            currentHeight = startHeight;
            fullScreen = startFull;
        }
    }
}
