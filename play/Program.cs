// The start: does the host's part of each player and runs the frame loop.
//   play <lab file> [frames]   the presentation-host player on that lab
//   play copymap [frames]      the copy-map player
//   play android [lab file] [frames]   the Android-hosted player; each line of standard input,
//                              "Method argument", is delivered as the host's message, then the frames run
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
            Console.Error.WriteLine("usage: play <lab file> [frames] | copymap [frames] | android [lab file] [frames]");
            return 2;
        }
        int frames = args.Length > 1 && int.TryParse(args[args.Length - 1], out int n) ? n : 300;
        if (args[0] == "copymap")
        {
            Host.StartCopyMapPlayer();
        }
        else if (args[0] == "android")
        {
            Host.StartAndroidPlayer(args.Length > 1 && !int.TryParse(args[1], out _) ? Path.GetFullPath(args[1]) : "");
            Engine.Run(frames);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Host.SendToAndroidPlayer(line.Trim());
                Engine.Run(frames);
            }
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
