// Stand-in for the Lua element loader: it keeps the Lua agents of the equipment packages added.
using System.Collections.Generic;

public static class EleLoader
{
    public static readonly List<string> Agents = new List<string>();

    public static void AddElementAgent(string agent)
    {
        if (!Agents.Contains(agent)) Agents.Add(agent);
    }
}
