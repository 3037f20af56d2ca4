// The start: loads the main menu and runs the commands typed on standard input.
using System;

static class Program
{
    static void Main()
    {
        GameHost.Boot(Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!GameHost.Execute(line))
                break;
        }
    }
}
