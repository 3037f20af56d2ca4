/*
 * Maps command strings to callbacks through a lazily created shared instance. The public
 * constructor can still create separate repositories. Keys match exactly and are case-sensitive.
 */
using System.Collections.Generic;

public class ConsoleCommandsRepository
{
    private static ConsoleCommandsRepository instance = null;
    private Dictionary<string, ConsoleCommandCallback> repository;

    public ConsoleCommandsRepository()
    {
        this.repository = new Dictionary<string, ConsoleCommandCallback>();
    }

    public static ConsoleCommandsRepository Instance {
        get {
            if (instance == null) {
                instance = new ConsoleCommandsRepository();
            }
            return instance;
        }
    }

    public void RegisterCommand(string command, ConsoleCommandCallback callback)
    {
        // Registering an existing command replaces its callback rather than throwing.
        this.repository[command] = new ConsoleCommandCallback(callback);
    }

    public bool HasCommand(string command)
    {
        return this.repository.ContainsKey(command);
    }

    public string ExecuteCommand(string command, string[] args)
    {
        if (this.HasCommand(command))
        {
            // Returns whatever text the callback produces. Unknown commands give "Command not
            // found".
            return this.repository[command](args);
        }
        return "Command not found";
    }
}
