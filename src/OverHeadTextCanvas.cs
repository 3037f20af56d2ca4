/*
 * Floating text that follows a player and names their use key. Player must be set before the first
 * LateUpdate and PlayerNumber before ChangeText; the canvas survives scene loads until a scene
 * other than build index 1 loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OverHeadTextCanvas : MonoBehaviour
{
    Transform player;
    int playerNumber;
    Text text;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        text = transform.GetChild(0).GetComponent<Text>();
    }

    void LateUpdate()
    {
        // Placed 2.35 units above the player and 7 units lower on z.
        transform.position = player.position + new Vector3(0f, 2.35f, -7);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1)
        {
            Destroy(this.gameObject);
        }
    }

    public void ChangeText(string newText)
    {
        text.text = newText;

        // Each player owns four consecutive axes: player 1 maps to Player1Use, player 2 to Player1Use +
        // 4. PlayerNumber is 1-based.
        RebindableAxis.AxisName axis = (RebindableAxis.AxisName)((playerNumber-1) * 4 + (int)RebindableAxis.AxisName.Player1Use);

        // Every " use " in the text becomes this player's bound key name in single quotes.
        text.text = text.text.Replace(" use ", " '" + RebindableInput.GetPositiveKeyNameFromAxis(axis) + "' ");
    }

    public Transform Player
    {
        set { player = value; }
    }

    public int PlayerNumber
    {
        set { playerNumber = value; }
    }
}
