/*
 * Holds one binding per AxisName and answers the game's input queries by reading keys or joystick
 * axes through Unity's Input. The static constructor fills the table before the first use of any
 * member: it sets the Player1 defaults, then replaces each axis that has a saved "Pos" entry.
 * SaveKeysAndAxes writes all entries back under the same key names. FetchPressedKey and
 * FetchPressedAxis poll the current frame so a rebinding menu can catch the next input.
 */
using System;
using UnityEngine;

/// <summary>
/// The players' bindings, one RebindableAxis per AxisName at the index of its value. They are
/// loaded once, before first use, from PlayerPrefs (else the defaults) and saved by
/// SaveKeysAndAxes.
/// </summary>
public static class RebindableInput
{
    public static RebindableAxis[] rebindableAxes;

    // The joystick axes looked at when rebinding; one counts as pushed past deadZone.
    private static string[] joystickAxes =
    {
        "Joystick Axis 1", "Joystick Axis 2", "Joystick Axis 3", "Joystick Axis 4", "Joystick Axis 5",
        "Joystick Axis 6", "Joystick Axis 7", "Joystick Axis 8", "Joystick Axis 9", "Joystick Axis 10"
    };
    private const float deadZone = 0.5f;

    static RebindableInput()
    {
        LoadKeysAndAxes();
    }

    private static void LoadKeysAndAxes()
    {
        // Indexing by (int)name assumes the AxisName values run from 0 to Length - 1 without gaps.
        rebindableAxes = new RebindableAxis[Enum.GetValues(typeof(RebindableAxis.AxisName)).Length];
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Vertical] = new RebindableAxis(RebindableAxis.AxisName.Player1Vertical, KeyCode.W, "", KeyCode.S);
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Horizontal] = new RebindableAxis(RebindableAxis.AxisName.Player1Horizontal, KeyCode.D, "", KeyCode.A);
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Fire1] = new RebindableAxis(RebindableAxis.AxisName.Player1Fire1, KeyCode.Mouse0, "");
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Fire2] = new RebindableAxis(RebindableAxis.AxisName.Player1Fire2, KeyCode.Q, "");
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Fire3] = new RebindableAxis(RebindableAxis.AxisName.Player1Fire3, KeyCode.Space, "");
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Fire4] = new RebindableAxis(RebindableAxis.AxisName.Player1Fire4, KeyCode.Mouse1, "");
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Use] = new RebindableAxis(RebindableAxis.AxisName.Player1Use, KeyCode.E, "");
        rebindableAxes[(int)RebindableAxis.AxisName.Player1Pause] = new RebindableAxis(RebindableAxis.AxisName.Player1Pause, KeyCode.P, "");
        for (int i = 0; i < rebindableAxes.Length; i++)
        {
            // An example key is "AxisPlayer1Vertical", with suffixes Pos, PosName, Neg and
            // Inverted, giving "AxisPlayer1VerticalPos".
            string key = "Axis" + (RebindableAxis.AxisName)i;
            // Only the Pos key is checked. If the other keys are absent, PlayerPrefs returns 0 or
            // "", so the binding loads as not inverted with no joystick axis.
            if (PlayerPrefs.HasKey(key + "Pos"))
            {
                rebindableAxes[i] = new RebindableAxis((RebindableAxis.AxisName)i, (KeyCode)PlayerPrefs.GetInt(key + "Pos"), PlayerPrefs.GetString(key + "PosName"),
                    (KeyCode)PlayerPrefs.GetInt(key + "Neg"), PlayerPrefs.GetInt(key + "Inverted") == 1);
            }
            else if (rebindableAxes[i] == null)
            {
                // An axis with neither a default nor a saved binding gets KeyCode.None.
                rebindableAxes[i] = new RebindableAxis((RebindableAxis.AxisName)i, KeyCode.None, "");
            }
        }
    }

    public static void SaveKeysAndAxes()
    {
        for (int i = 0; i < rebindableAxes.Length; i++)
        {
            string key = "Axis" + (RebindableAxis.AxisName)i;
            // Every axis is written, including untouched defaults, so a later load reads all of
            // them from PlayerPrefs.
            PlayerPrefs.SetInt(key + "Pos", (int)rebindableAxes[i].axisPos);
            PlayerPrefs.SetString(key + "PosName", rebindableAxes[i].axisPosName);
            PlayerPrefs.SetInt(key + "Neg", (int)rebindableAxes[i].axisNeg);
            PlayerPrefs.SetInt(key + "Inverted", rebindableAxes[i].inverted ? 1 : 0);
        }
    }

    /// <summary>
    /// A joystick axis gives its raw value; keys give +1 for the positive, -1 for the negative and
    /// 0 for neither or both. inverted flips the sign.
    /// </summary>
    public static float GetAxisRaw(RebindableAxis.AxisName name)
    {
        RebindableAxis axis = rebindableAxes[(int)name];
        float value;
        // A non-empty axisPosName marks a joystick binding, and the keys are then ignored. With
        // keys, holding W and S together gives 1 - 1 = 0.
        if (axis.axisPosName != String.Empty)
        {
            value = Input.GetAxisRaw(axis.axisPosName);
        }
        else
        {
            value = (Input.GetKey(axis.axisPos) ? 1f : 0f) - (Input.GetKey(axis.axisNeg) ? 1f : 0f);
        }
        return axis.inverted ? -value : value;
    }

    public static bool GetKeyUp(RebindableAxis.AxisName name)
    {
        // Only the positive key is checked.
        return Input.GetKeyUp(rebindableAxes[(int)name].axisPos);
    }

    // A joystick axis drives both directions, so its name stands for both keys.
    public static string GetPositiveKeyNameFromAxis(RebindableAxis.AxisName name)
    {
        RebindableAxis axis = rebindableAxes[(int)name];
        return axis.axisPosName != String.Empty ? axis.axisPosName : axis.axisPos.ToString();
    }

    public static string GetNegativeKeyNameFromAxis(RebindableAxis.AxisName name)
    {
        RebindableAxis axis = rebindableAxes[(int)name];
        return axis.axisPosName != String.Empty ? axis.axisPosName : axis.axisNeg.ToString();
    }

    public static bool GetInvertedFromAxis(RebindableAxis.AxisName name)
    {
        return rebindableAxes[(int)name].inverted;
    }

    public static KeyCode FetchPressedKey()
    {
        // KeyCode values are scanned in enum order, and the first one pressed this frame is
        // returned.
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                return key;
            }
        }
        return KeyCode.None;
    }

    public static bool AnyJoystickAxis()
    {
        return FetchPressedAxis() != "Empty";
    }

    public static string FetchPressedAxis()
    {
        foreach (string axisName in joystickAxes)
        {
            // The test is strictly greater than the dead zone, so 0.6 counts and 0.5 does not.
            if (Mathf.Abs(Input.GetAxisRaw(axisName)) > deadZone)
            {
                return axisName;
            }
        }
        // "Empty" is the no-axis marker that AnyJoystickAxis compares against.
        return "Empty";
    }
}
