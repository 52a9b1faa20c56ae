using RalvoRo;
using UnityEngine;
using UnityEngine.SceneManagement;
using VLabSceneMgr;

/// <summary>
/// The host's part of each player: the objects its Unity scene holds, and what the host hands in.
/// </summary>
public static class Host
{
    /// <summary>
    /// The player embedded in the presentation host, which names the lab file; its scene holds the
    /// laboratory room and the two start-up objects.
    /// </summary>
    public static void StartPresentationPlayer(string labPath)
    {
        PptConnection.LabPath = labPath;
        BuildRoom();
        new GameObject("InitLoad101PPTPlayer").AddComponent<InitLoad101PPTPlayer>();
        new GameObject("LoadPlayerScene").AddComponent<LoadPlayerScene>();
    }

    /// <summary>The player in the Android host app, which names the lab file: the state-driven player on Android.</summary>
    public static void StartAndroidPlayer(string labPath)
    {
        Application.platform = RuntimePlatform.Android;
        PptConnection.LabPath = labPath;
        StartStatePlayer();
    }

    /// <summary>
    /// The player that runs its scene states: its first scene holds the player's and the copy map's
    /// start-up objects and the scene states, which go to the player's scene ("NewPlayer"); that
    /// scene holds the laboratory room and the LabPlayer a host sends its messages to.
    /// </summary>
    public static void StartStatePlayer()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
        new GameObject("InitLoad101PPTPlayer").AddComponent<InitLoad101PPTPlayer>();
        new GameObject("GameStart").AddComponent<GameStart>();
        new GameObject("SceneStateMgr").AddComponent<SceneStateMgr>().SwitchScene(new PlayerScene());
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == PlayerScene.GetSceneName())
        {
            BuildRoom();
            new GameObject("LabPlayer").AddComponent<LabPlayer>();
        }
    }

    /// <summary>
    /// The host's UnitySendMessage to the LabPlayer object: "Method argument", the argument optional.
    /// </summary>
    public static void SendToAndroidPlayer(string line)
    {
        int space = line.IndexOf(' ');
        string method = space < 0 ? line : line.Substring(0, space);
        string argument = space < 0 ? null : line.Substring(space + 1);
        GameObject.Find("LabPlayer").SendMessage(method, argument, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// The laboratory room with its table and move plane, the scene camera, and the objects that
    /// watch the input and the screen.
    /// </summary>
    private static void BuildRoom()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 1.5f, -2.5f);
        camera.transform.eulerAngles = new Vector3(20, 0, 0);
        camera.AddComponent<FreeCameraController>();
        var lab = new GameObject("Laboratory");
        var table = new GameObject("table03");
        table.transform.SetParent(lab.transform);
        new GameObject("LabMovePlane").transform.SetParent(table.transform);
        var ground = new GameObject("pingtai");
        ground.transform.SetParent(lab.transform);
        var floor = new GameObject("pingtai01", typeof(MeshRenderer));
        floor.transform.SetParent(ground.transform);
        // The ground's materials; the low quality tier gives the second an unlit shader.
        floor.GetComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
        new GameObject("Directional Light", typeof(Light)).transform.SetParent(lab.transform);
        new GameObject("CenterStage", typeof(CenterStageEvent), typeof(MonitorMouseClickUI), typeof(ScreenManager));
    }

    /// <summary>The copy-map player: its scene holds the start-up object.</summary>
    public static void StartCopyMapPlayer()
    {
        new GameObject("GameStart").AddComponent<GameStart>();
    }
}
