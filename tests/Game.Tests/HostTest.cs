using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine is one world per process, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as the host does, from an emptied world and empty saved options,
// and drives it with the host's typed commands.
public abstract class HostTest : IDisposable
{
    protected StringWriter output = new StringWriter();
    protected PlayerHandler player;
    protected static readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");

    protected HostTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        File.Delete(PrefsPath);
        Restart();
    }

    // Starts the program again on the same saved options (as a restart of the host would).
    protected void Restart()
    {
        Engine.Reset();
        // The bindings load once per program, before first use.
        typeof(RebindableInput).GetMethod("LoadKeysAndAxes", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        GameManager.timesTeleported = 0;
        ResolutionController.appliedDisplayMode = null;
        UnityEngine.Random.InitState(7);
        GameHost.Boot(output);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
            GameHost.Execute(line);
    }

    // The output written since the last call.
    protected string Take()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    // What `show` prints for the Text at that path; null when it is not shown.
    protected string Shown(string path)
    {
        Take();
        Run("show");
        foreach (string line in Take().Split('\n'))
        {
            if (line.StartsWith(path + ": "))
                return line.Substring(path.Length + 2).TrimEnd('\r');
        }
        return null;
    }

    // A game from the menu at that difficulty, after some frames (60: the camera has settled on the player).
    protected void StartGame(string difficulty = "Normal", int frames = 2)
    {
        Run("click /UI Scripts/New game", "click /UI Scripts/Difficulty/" + difficulty, frames.ToString());
        player = GameManager._playerHandler1;
        Take();
    }

    // A prefab placed at this offset from the player, inside the empty start area.
    protected T Place<T>(Transform prefab, float dx, float dy) where T : Component
    {
        Vector3 at = player.transform.position + new Vector3(dx, dy, 0f);
        return ((Transform)UnityEngine.Object.Instantiate(prefab, at, prefab.rotation)).GetComponent<T>();
    }

    protected static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        return go ? go.GetComponent<T>() : null;
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(PrefsPath);
    }
}
