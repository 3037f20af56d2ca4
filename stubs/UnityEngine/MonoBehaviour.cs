// Stand-in for the Unity engine (not Unity's code): MonoBehaviour, the base of the game's scripts.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        // Calls the named method (any access, base classes too) after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            Coroutines.Invoke(this, methodName, time);
        }

        // Drops this behaviour's pending calls of the named method.
        public void CancelInvoke(string methodName)
        {
            Coroutines.CancelInvoke(this, methodName);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
