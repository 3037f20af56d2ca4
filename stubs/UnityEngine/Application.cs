// Stand-in for the Unity engine (not Unity's code): scene loading by index, quit and page scripts.
namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get { return Engine.loadedLevel; } }

        public static string loadedLevelName
        {
            get
            {
                string[] names = Engine.SceneNames;
                int i = Engine.loadedLevel;
                return names != null && i >= 0 && i < names.Length ? names[i] : "";
            }
        }

        // The load happens at the end of the frame.
        public static void LoadLevel(int index)
        {
            Engine.pendingLoad = index;
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        // No page here: the script is printed.
        public static void ExternalEval(string script)
        {
            Engine.Output.WriteLine("ExternalEval: " + script);
        }
    }
}
