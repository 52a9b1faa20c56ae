using RalvoRo;
using UnityEngine;
using VLabSceneMgr;

/// <summary>
/// The host's part of each player: the objects its Unity scene holds, and what the host hands in.
/// </summary>
public static class Host
{
    /// <summary>
    /// The player embedded in the presentation host, which names the lab file; its scene holds the
    /// laboratory room with its table and move plane, the objects that watch the input and the
    /// screen, and the two start-up objects.
    /// </summary>
    public static void StartPresentationPlayer(string labPath)
    {
        PptConnection.LabPath = labPath;
        var lab = new GameObject("Laboratory");
        var table = new GameObject("table03");
        table.transform.SetParent(lab.transform);
        new GameObject("LabMovePlane").transform.SetParent(table.transform);
        var ground = new GameObject("pingtai");
        ground.transform.SetParent(lab.transform);
        new GameObject("pingtai01", typeof(MeshRenderer)).transform.SetParent(ground.transform);
        new GameObject("Directional Light", typeof(Light)).transform.SetParent(lab.transform);
        new GameObject("CenterStage", typeof(CenterStageEvent), typeof(MonitorMouseClickUI), typeof(ScreenManager));
        new GameObject("InitLoad101PPTPlayer").AddComponent<InitLoad101PPTPlayer>();
        new GameObject("LoadPlayerScene").AddComponent<LoadPlayerScene>();
    }

    /// <summary>The copy-map player: its scene holds the start-up object.</summary>
    public static void StartCopyMapPlayer()
    {
        new GameObject("GameStart").AddComponent<GameStart>();
    }
}
