/*
 * Keeps a single instance across scene loads: the first Awake stores itself and persists, and any
 * later copy destroys its own object.
 */
using UnityEngine;

public class EventSystemScript : MonoBehaviour
{
    public static EventSystemScript instance;
    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
