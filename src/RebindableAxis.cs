/*
 * Serializable binding of one named input axis to a positive key, an optional negative key and an
 * inversion flag.
 */
using System;
using UnityEngine;

[Serializable]
public class RebindableAxis
{
    public string axisPosName = String.Empty;
    public KeyCode axisPos = KeyCode.W;
    public KeyCode axisNeg = KeyCode.S;
    public AxisName axisName;
    public bool inverted;

    /// <summary>
    /// Eleven actions for each of four players, 44 values in all.
    /// </summary>
    public enum AxisName
    {
        Player1Vertical, Player2Vertical, Player3Vertical, Player4Vertical,
        Player1Horizontal, Player2Horizontal, Player3Horizontal, Player4Horizontal,
        Player1Fire1, Player2Fire1, Player3Fire1, Player4Fire1,
        Player1Fire2, Player2Fire2, Player3Fire2, Player4Fire2,
        Player1Fire3, Player2Fire3, Player3Fire3, Player4Fire3,
        Player1Fire4, Player2Fire4, Player3Fire4, Player4Fire4,
        Player1Use, Player2Use, Player3Use, Player4Use,
        Player1AimVertical, Player2AimVertical, Player3AimVertical, Player4AimVertical,
        Player1AimHorizontal, Player2AimHorizontal, Player3AimHorizontal, Player4AimHorizontal,
        Player1ToggleInventory, Player2ToggleInventory, Player3ToggleInventory, Player4ToggleInventory,
        Player1Pause, Player2Pause, Player3Pause, Player4Pause
    }

    /// <summary>
    /// Keeps the field defaults: W positive, S negative, an empty name, Player1Vertical and not
    /// inverted.
    /// </summary>
    public RebindableAxis()
    {
    }

    /// <summary>
    /// The negative key defaults to None, so a call that passes only a positive key leaves the
    /// negative side unbound.
    /// </summary>
    public RebindableAxis(AxisName name, KeyCode positive, string posName, KeyCode negative = KeyCode.None, bool invert = false)
    {
        axisName = name;
        axisPos = positive;
        axisPosName = posName;
        axisNeg = negative;
        inverted = invert;
    }

    /// <summary>
    /// Copies every binding field from axis but takes the inversion flag from invert instead of
    /// from the source.
    /// </summary>
    public RebindableAxis(RebindableAxis axis, bool invert)
    {
        axisName = axis.axisName;
        axisPos = axis.axisPos;
        axisPosName = axis.axisPosName;
        axisNeg = axis.axisNeg;
        inverted = invert;
    }
}
