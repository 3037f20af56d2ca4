/*
 * Drives an in-game text console. Start registers four slash commands on the shared repository and
 * caches the EventSystem. Update reacts to Return by echoing the input or running a registered
 * command into _text, and to the up arrow by recalling the last command. After a scene load, the
 * EventSystem reference is refreshed and the parent panel's Animator is turned off and its
 * anchored position restored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ConsoleKeyHandler : MonoBehaviour {

    public UnityEngine.UI.Text _text;
    public UnityEngine.UI.Scrollbar _scrollBar;
    
    private ConsoleCommandsRepository consoleCommandsRepository;
    private UnityEngine.UI.InputField _inputField;
    private UnityEngine.EventSystems.EventSystem es;
    private List<string> _commandHistory = new List<string>();

    // Use this for initialization
    void Start()
    {
        consoleCommandsRepository = ConsoleCommandsRepository.Instance;
        _inputField = this.GetComponent<UnityEngine.UI.InputField>();
        ConsoleCommandsRepository e = ConsoleCommandsRepository.Instance;
        // The repository is a shared instance, so running Start again rebinds these commands to
        // this component.
        e.RegisterCommand("/save", new ConsoleCommandCallback(this.Save));
        e.RegisterCommand("/load", new ConsoleCommandCallback(this.Load));
        e.RegisterCommand("/sethp", new ConsoleCommandCallback(this.SetHP));
        e.RegisterCommand("/restart",new ConsoleCommandCallback(this.RestartLevel));
        es = transform.Find("/EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();

        // This position is restored in OnLevelWasLoaded.
        _originalAnchoredPosition = transform.parent.GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Uses only the first argument and ignores any others.
    /// </summary>
    public string Save(params string[] args)
    {
        if (args.Length == 0)
        {
            return "File name not specified.";
        }
        string filename = args[0];
        return "Saved to " + filename;
    }


    public string Load(params string[] args)
    {
        if (args.Length == 0)
        {
            return "File name not specified.";
        }
        string filename = args[0];
        return "Loaded " + filename;
    }
    /// <summary>
    /// Accepts any integer, including zero and negatives. "/sethp 50" sets both the maximum and the
    /// current health of player 1 to 50.
    /// </summary>
    public string SetHP(params string[] args)
    {
        if(args.Length == 0)
        {
            return "HP value not specified.";
        }
        string hp = args[0];
        int hpint = -1;
        if(int.TryParse(hp,out hpint)){
            GameManager._playerHandler1.MaxHealth = hpint;
            GameManager._playerHandler1._health = hpint;
            
            return "HP set to: " + hp;
        }
        return "Illegal hp value: " + hp;
    }
    public string RestartLevel(params string[] args)
    {
        Application.LoadLevel(Application.loadedLevel);
        return "Level restarted.";
    }

    Vector3 _originalTransform;
    Vector2 _originalAnchoredPosition;
    void OnLevelWasLoaded(int level)
    {
        // Looks up the EventSystem again by its root path after a scene load.
        es = transform.Find("/EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
        transform.parent.GetComponent<Animator>().enabled = false;
        transform.parent.GetComponent<RectTransform>().anchoredPosition = _originalAnchoredPosition;
    }
    
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
            // Input is handled only while the input field is the selected object.
            if (es.currentSelectedGameObject == _inputField.gameObject)
            {
                _text.text += "\n";
                if (_inputField.text.Length > 0)
                {
                    _commandHistory.Add(_inputField.text);
                    // Splitting on single spaces means "/sethp 50" gives command "/sethp" and args
                    // ["50"]. Repeated spaces produce empty-string arguments.
                    string[] messageList = _inputField.text.Split(' ');
                    string command = messageList[0];
                    string[] args = messageList.Skip(1).ToArray();

                    if (_inputField.text[0] == '/')
                    {
                        if (consoleCommandsRepository.HasCommand(command))
                        {
                            // The echo line goes before the result, so the console shows "> /sethp
                            // 50" and then "HP set to: 50".
                            _text.text += "> " + _inputField.text + '\n' + consoleCommandsRepository.ExecuteCommand(command, args);
                        }
                        else
                        {
                            _text.text += "Command " + command + " not found";
                        }
                    }
                    else
                    {
                        _text.text += _inputField.text;
                    }
                }
                _inputField.text = string.Empty;
                _inputField.Select();
                _inputField.ActivateInputField();
                // The scroll runs 0.1 seconds later rather than right away.
                Invoke("ScrollToBottom", 0.1f);
            }
        }

        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            if (_commandHistory.Count > 0)
                if (es.currentSelectedGameObject == _inputField.gameObject)
                {
                    // Only the most recent entry is recalled. Pressing the key again does not step
                    // further back.
                    _inputField.text = _commandHistory[_commandHistory.Count - 1];
                    _inputField.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = _inputField.text;
                    // The simulated click puts the field back into editing with the recalled text.
                    _inputField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                }
        }
    }
    /// <summary>
    /// Invoked by name as a string, so renaming this method silently breaks the delayed scroll.
    /// </summary>
    private void ScrollToBottom()
    {
        _scrollBar.value = 0;
    }
}
