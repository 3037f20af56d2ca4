/*
 * Keeps a single player-info canvas alive across scene loads as a singleton, and removes it
 * whenever a scene other than build index 1 or 4 loads.
 */
using UnityEngine;

public class PlayerInfoCanvas : MonoBehaviour 
{
    public static PlayerInfoCanvas instance;
    public GameObject belongsToPlayer;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.transform.gameObject);
            instance = this;
        }
        else
        {
            // Destroy is deferred to the end of the frame, so a duplicate still runs the null
            // check below.
            Destroy(this.gameObject);
        }
        
        if(belongsToPlayer == null)
        {
            Debug.Log("Attach player to PlayerInfoCanvas");
        }
    }

    public GameObject BelongsToPlayer
    {
        get
        {
            return belongsToPlayer;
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
