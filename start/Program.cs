using System;
using System.IO;
using UnityEngine;

// Starts the game at its first scene and plays the lines of standard input until they end or the
// game quits.
public static class Program
{
    public static int Main(string[] args)
    {
        PlayerHost.Setup(Path.Combine(PlayerHost.root, "src", "Save"));
        PlayerHost.Boot();
        PlayerHost.PrintChangedLabels();
        string line;
        while (!UnityHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            PlayerHost.Command(line);
        }
        return 0;
    }
}
