/*
 * Shows the level number as teleport count plus one, e.g. "Level 1" before any teleport, at start
 * and after each scene load.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelinfoUpdater : MonoBehaviour
{
    public Text text;

	// Use this for initialization
	void Start ()
    {
        text.text = "Level " + (GameManager.timesTeleported + 1);
	}
	
    void OnLevelWasLoaded()
    {
        text.text = "Level " + (GameManager.timesTeleported + 1);
    }
}
