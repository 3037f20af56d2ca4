// The host: does the Unity player's part (loads scene 0, runs frames) and reads the command language
// that stands in for the keyboard, the mouse, the screen and the web page.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameHost
{
    // Registers the blank sounds and the display modes, builds the prefabs and loads scene 0.
    public static void Boot(TextWriter output)
    {
        Engine.Output = output;
        Resources.Register("Sounds", Clips("Sound", 39));
        Resources.Register("Musics", Clips("Music", 2));
        Resolution[] modes =
        {
            Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1920, 1080)
        };
        Screen.SetModes(modes, 1280, 720, false);
        Prefabs.BuildAll();
        Engine.SceneNames = new[] { "mainmenu", "level", "gameover", "alphaend" };
        Engine.SceneBuilder = BuildScene;
        Engine.Start(0);
    }

    static void BuildScene(int scene)
    {
        switch (scene)
        {
            case 0: MenuScenes.BuildMainMenu(); break;
            case 1: GameScene.BuildLevel(); break;
            case 2: MenuScenes.BuildGameOver(); break;
            case 3: MenuScenes.BuildAlphaEnd(); break;
        }
    }

    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = new AudioClip(name + i);
        return clips;
    }

    static Resolution Mode(int width, int height)
    {
        return new Resolution { width = width, height = height };
    }

    // Runs one command line; false once the program should stop (quit, or Application.Quit).
    public static bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return !Engine.QuitRequested;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        int frames;
        if (int.TryParse(words[0], out frames))
        {
            RunFrames(frames, words);
            return !Engine.QuitRequested;
        }
        switch (words[0])
        {
            case "mouse":
                Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                break;
            case "axis":
                Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Number(words[words.Length - 1]));
                break;
            case "click":
                Click(rest);
                break;
            case "slide":
                string path = rest.Substring(0, rest.LastIndexOf(' '));
                Slider slider = Find(path)?.GetComponent<Slider>();
                if (slider)
                    slider.value = Number(words[words.Length - 1]);
                else
                    Engine.Output.WriteLine("no slider at " + path);
                break;
            case "type":
                InputField field = Selected();
                if (field)
                    field.text = rest;
                else
                    Engine.Output.WriteLine("no input field selected");
                break;
            case "send":
                Send(words);
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Engine.Output.WriteLine("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    // n frames holding the keys: down in the first frame, up after the last.
    static void RunFrames(int frames, string[] words)
    {
        List<KeyCode> keys = new List<KeyCode>();
        for (int i = 1; i < words.Length; i++)
        {
            KeyCode key;
            if (!Enum.TryParse(words[i], true, out key))
            {
                Engine.Output.WriteLine("unknown key: " + words[i]);
                return;
            }
            keys.Add(key);
        }
        Input.SetKeys(keys);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            Engine.Step();
        Input.SetKeys(new KeyCode[0]);
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // The object at a path from the root ("/UI Scripts/New game"), among the active objects.
    static GameObject Find(string path)
    {
        string[] names = path.Trim('/').Split('/');
        foreach (GameObject root in Roots())
        {
            if (root.name != names[0])
                continue;
            Transform t = names.Length == 1 ? root.transform : root.transform.Find(path.Trim('/').Substring(names[0].Length + 1));
            if (t && t.gameObject.activeInHierarchy)
                return t.gameObject;
        }
        return null;
    }

    // A click as the pointer would give it: Buttons and Toggles only when active and interactable.
    static void Click(string path)
    {
        GameObject go = Find(path);
        if (!go)
        {
            Engine.Output.WriteLine("nothing at " + path);
            return;
        }
        Button button = go.GetComponent<Button>();
        Toggle toggle = go.GetComponent<Toggle>();
        InputField field = go.GetComponent<InputField>();
        if (button && button.enabled && button.interactable)
            button.onClick.Invoke();
        else if (toggle && toggle.enabled && toggle.interactable)
            toggle.isOn = !toggle.isOn;
        else if (field)
            field.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    static InputField Selected()
    {
        GameObject go = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        return go ? go.GetComponent<InputField>() : null;
    }

    // The active root objects (scene and persistent).
    static List<GameObject> Roots()
    {
        return Engine.Roots().FindAll(go => go.activeInHierarchy);
    }

    // send <object> <method> [arg]: the object's name may hold spaces; the argument is converted to the
    // method's parameter type.
    static void Send(string[] words)
    {
        for (int n = words.Length - 2; n >= 1; n--)
        {
            GameObject go = GameObject.Find(string.Join(" ", words, 1, n));
            if (!go)
                continue;
            string method = words[n + 1];
            string arg = n + 2 < words.Length ? string.Join(" ", words, n + 2, words.Length - n - 2) : null;
            go.SendMessage(method, Argument(go, method, arg));
            return;
        }
        Engine.Output.WriteLine("no object for: " + string.Join(" ", words));
    }

    // The argument for the one-parameter form of the method (its default value when none is typed).
    static object Argument(GameObject go, string method, string arg)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
        {
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != method || m.GetParameters().Length != 1)
                        continue;
                    ParameterInfo p = m.GetParameters()[0];
                    if (arg == null)
                        return p.HasDefaultValue ? p.DefaultValue : null;
                    return Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture);
                }
            }
        }
        return arg;
    }

    // Every active Text, scene and persistent objects, as "<path>: <text>" (line breaks written as \n).
    static void Show()
    {
        foreach (GameObject root in Roots())
            Show(root.transform, "/" + root.name);
    }

    static void Show(Transform t, string path)
    {
        Text text = t.GetComponent<Text>();
        if (text && text.enabled)
            Engine.Output.WriteLine(path + ": " + (text.text ?? "").Replace("\n", "\\n"));
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
                Show(child, path + "/" + child.name);
        }
    }
}
