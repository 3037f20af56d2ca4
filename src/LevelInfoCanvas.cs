/*
 * Keeps one level info canvas alive across scene loads: the first instance persists, later copies
 * destroy themselves, and it is removed when a scene other than build index 1 or 4 loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelInfoCanvas : MonoBehaviour
{
    public static LevelInfoCanvas instance;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1 && level != 4)
        {
            Destroy(this.gameObject);
        }
    }
}
