/*
 * Keeps one item canvas alive across scene loads; any later instance destroys itself. Loading any
 * scene other than index 1 destroys it, and ResetItemPanel removes the item slots under its first
 * child.
 */
using UnityEngine;

public class ItemCanvas : MonoBehaviour {

    public static ItemCanvas instance;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.transform.gameObject);
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void ResetItemPanel()
    {
        foreach (Transform child in transform.GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1)
        {
            Destroy(this.gameObject);
        }
    }
}
