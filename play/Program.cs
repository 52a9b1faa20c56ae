// The start: does the host's part of each player and runs the frame loop.
//   play <lab file> [frames]   the presentation-host player on that lab
//   play copymap [frames]      the copy-map player
// At the end it prints the UI that is showing.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: play <lab file> | copymap [frames]");
            return 2;
        }
        int frames = args.Length > 1 ? int.Parse(args[1]) : 300;
        if (args[0] == "copymap")
        {
            Host.StartCopyMapPlayer();
        }
        else
        {
            Host.StartPresentationPlayer(Path.GetFullPath(args[0]));
        }
        Engine.Run(frames);
        Engine.PrintUI(Console.Out);
        return 0;
    }
}
