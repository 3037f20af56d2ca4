// Stand-in for the Unity engine (not Unity's code): the newer scene-loading entry point.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Application.LoadLevel(sceneBuildIndex);
        }
    }
}
