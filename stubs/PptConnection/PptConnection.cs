// Stand-in for the presentation host that embeds the player: it names the lab file to play, its own window and
// whether the show runs full screen. The start sets these from its arguments.
using System;

public static class PptConnection
{
    public static string LabPath = "";
    public static long ParentWindow;
    public static bool FullScreen;

    public static string GetLoadLabPath() => LabPath;

    public static long GetParentHWND() => ParentWindow;

    public static bool CheckFullScreen() => FullScreen;
}
