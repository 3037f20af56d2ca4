/*
 * Writes the currently bound use key into a label by replacing the " use " placeholder in the
 * label's original text. Start shows player 1's key, and ChangeText swaps in another player's.
 */
using UnityEngine;
using UnityEngine.UI;

public class UseButtonUpdater : MonoBehaviour
{
    public Text text;
    // The text as set, with " use " still in it.
    private string _template;
    
    // Use this for initialization
    void Start ()
    {
        _template = text.text;
        RebindableAxis.AxisName axisName = RebindableAxis.AxisName.Player1Use;
        text.text = _template.Replace(" use ", " '" + RebindableInput.GetPositiveKeyNameFromAxis(axisName) + "' ");
    }
    
    /// <summary>
    /// playerNumber is 1-based: 1 gives slot 24, 2 gives 28. Each call starts from the stored
    /// template, so repeated calls don't compound.
    /// </summary>
    public void ChangeText(int playerNumber)
    {
        RebindableAxis.AxisName axisName;
        axisName = (RebindableAxis.AxisName)((playerNumber - 1) * 4 + 24);
        text.text = _template.Replace(" use ", " '" + RebindableInput.GetPositiveKeyNameFromAxis(axisName) + "' ");
    }
}
