using System;
using System.IO;
using UnityEngine;

// The start: builds the scenes, then plays the input script given on the command line.
// Settings: --seed N makes UnityEngine.Random repeatable; --save DIR is the save folder.
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: example SCRIPT [--seed N] [--save DIR]");
            return 1;
        }
        int seed = 1;
        string save = Path.Combine(Path.GetTempPath(), "trash-save");
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--save") save = args[i + 1];
        }
        Host.Boot(seed, save);
        foreach (string line in File.ReadAllLines(args[0]))
        {
            Host.Run(line, Console.Out);
            if (Application.quitRequested)
            {
                Console.WriteLine("quit");
                return 0;
            }
        }
        return 0;
    }
}
