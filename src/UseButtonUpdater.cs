using UnityEngine;
using UnityEngine.UI;

public class UseButtonUpdater : MonoBehaviour
{
    public Text text;
    
    // Use this for initialization
    void Start ()
    {
        // At start the text always shows player 1's use key.
        RebindableAxis.AxisName axisName = RebindableAxis.AxisName.Player1Use;
        text.text = text.text.Replace(" use ", " '" + RebindableInput.GetPositiveKeyNameFromAxis(axisName) + "' ");
    }
    
    public void ChangeText(int playerNumber)
    {
        RebindableAxis.AxisName axisName;
        // playerNumber is one-based here, so player 1 maps to offset 24 like UI_Scripts.GetKeys
        // for player 0.
        axisName = (RebindableAxis.AxisName)((playerNumber - 1) * 4 + 24);
        // Replace only works while the text still contains " use ", so after the first
        // substitution later calls change nothing.
        text.text = text.text.Replace(" use ", " '" + RebindableInput.GetPositiveKeyNameFromAxis(axisName) + "' ");
    }
}
