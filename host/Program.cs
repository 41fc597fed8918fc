// The host: does Unity's part for the game's scripts. It loads the scene, runs the player loop and reads
// typed commands from stdin, one a line: tap | click <Component>.<Method> [args] | wait <seconds> | show | quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] _args)
    {
        Scene.Load(_args.Length > 0 ? _args[0] : Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json"));
        Engine.Frame();
        Console.WriteLine(Commands.Report());

        string _line;
        while ((_line = Console.ReadLine()) != null)
        {
            _line = _line.Trim();
            if (_line.Length == 0 || _line.StartsWith("#"))
                continue;
            if (_line == "quit")
                break;

            Console.WriteLine("> " + _line);
            Console.WriteLine(Commands.Run(_line));
        }
    }
}
