/*
 * Checks that axis bindings saved through RebindableInput survive a restart while unsaved ones do
 * not, that the controls tab shows the restored keys, and that GetAxisRaw combines keys, joystick
 * axes and the inverted flag. Bind overwrites a slot of rebindableAxes by its enum index.
 * AxisProbe samples the horizontal axis inside its own Update, so Read needs the probe to exist
 * first.
 */
using System;
using UnityEngine;
using Xunit;
using AxisName = RebindableAxis.AxisName;

// Issue 3: RebindableInput's rules, through the game's bindings and the host's typed input.
public class RebindableInputTests : HostTest
{
    const string Controls = "/UI Scripts/OptionsPanel/ControlsTab/";

    // Reads an axis inside each frame, while the host holds the keys.
    class AxisProbe : MonoBehaviour
    {
        public float value;

        void Update()
        {
            value = RebindableInput.GetAxisRaw(AxisName.Player1Horizontal);
        }
    }

    AxisProbe probe;

    // Holds the keys for one frame and gives what the axis read in it.
    float Read(string keys)
    {
        Run("1 " + keys);
        // Holds whatever the probe's last Update stored, so the probe must exist before this is
        // called.
        return probe.value;
    }

    static void Bind(AxisName name, KeyCode positive, string axis, KeyCode negative, bool inverted)
    {
        // The slot is picked by the enum's value, so the array order must match AxisName, which
        // the loop after the restart checks.
        RebindableInput.rebindableAxes[(int)name] = new RebindableAxis(name, positive, axis, negative, inverted);
    }

    [Fact]
    public void SavedBindings_AreReadBackAfterARestart_UnsavedChangesAreNot()
    {
        Bind(AxisName.Player1Horizontal, KeyCode.L, "", KeyCode.J, true);
        Bind(AxisName.Player1Vertical, KeyCode.None, "Joystick Axis 2", KeyCode.None, false);
        Bind(AxisName.Player1Pause, KeyCode.K, "", KeyCode.None, false);
        RebindableInput.SaveKeysAndAxes();
        // Bound after saving, so the restart should drop it and Use shows E rather than F.
        Bind(AxisName.Player1Use, KeyCode.F, "", KeyCode.None, false);

        Restart();
        RebindableAxis horizontal = RebindableInput.rebindableAxes[(int)AxisName.Player1Horizontal];
        Assert.Equal(KeyCode.L, horizontal.axisPos);
        Assert.Equal(KeyCode.J, horizontal.axisNeg);
        Assert.Equal("", horizontal.axisPosName);
        Assert.True(horizontal.inverted);
        for (int i = 0; i < RebindableInput.rebindableAxes.Length; i++)
            Assert.Equal((AxisName)i, RebindableInput.rebindableAxes[i].axisName);

        Run("1");
        // One joystick axis drives both directions, so Up and Down show the same name.
        Assert.Equal("Joystick Axis 2", Shown(Controls + "Up/Key"));
        Assert.Equal("Joystick Axis 2", Shown(Controls + "Down/Key"));
        Assert.Equal("J", Shown(Controls + "Left/Key"));
        Assert.Equal("L", Shown(Controls + "Right/Key"));
        Assert.Equal("K", Shown(Controls + "Pause/Key"));
        Assert.Equal("E", Shown(Controls + "Use/Key"));
        Assert.Equal(KeyCode.None, RebindableInput.rebindableAxes[(int)AxisName.Player2Use].axisPos);
    }

    [Fact]
    public void GetAxisRaw_KeysGiveTheirSign_InvertedFlipsIt_AJoystickAxisGivesItsValue()
    {
        Run("1");
        probe = new GameObject("Probe").AddComponent<AxisProbe>();
        Assert.Equal(1f, Read("D"));
        Assert.Equal(-1f, Read("A"));
        // D gives +1 and A gives -1, so holding both sums to 0.
        Assert.Equal(0f, Read("A D"));
        Assert.Equal(0f, Read(""));

        // The Invert control in the Right row flips the sign of the keys' result.
        Run("click " + Controls + "Right/Invert");
        Assert.Equal(-1f, Read("D"));
        Assert.Equal(1f, Read("A"));

        Bind(AxisName.Player1Horizontal, KeyCode.None, "Joystick Axis 1", KeyCode.None, false);
        Run("axis Joystick Axis 1 0.8");
        Assert.Equal(0.8f, Read(""));
        // No negative key is bound, so A leaves the joystick value unchanged.
        Assert.Equal(0.8f, Read("A"));
        Bind(AxisName.Player1Horizontal, KeyCode.None, "Joystick Axis 1", KeyCode.None, true);
        // No new axis command is sent; the earlier 0.8 stays and only inversion flips it.
        Assert.Equal(-0.8f, Read(""));
    }
}
