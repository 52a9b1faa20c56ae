// Stand-in for the iTween animation package: a move along a path or a scale, run once a frame by an iTween
// component on the animated object, as iTween's own are; a new tween of a kind replaces the running one.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear
    }

    string m_Kind;
    Vector3[] m_Points;
    bool m_Local;
    float m_Time;
    float m_Elapsed;

    /// <summary>
    /// Moves along "path" in "time" seconds, in local space with "islocal"; from where the object is to
    /// the path's start first unless "movetopath" is false.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
        bool toPath = !args.ContainsKey("movetopath") || (bool)args["movetopath"];
        var path = (Vector3[])args["path"];
        var points = new Vector3[path.Length + (toPath ? 1 : 0)];
        if (toPath) points[0] = local ? target.transform.localPosition : target.transform.position;
        path.CopyTo(points, toPath ? 1 : 0);
        Launch(target, "move", points, local, args);
    }

    /// <summary>Scales to "scale" in "time" seconds.</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", new[] { target.transform.localScale, (Vector3)args["scale"] }, true, args);
    }

    static void Launch(GameObject target, string kind, Vector3[] points, bool local, Hashtable args)
    {
        foreach (var running in target.GetComponents<iTween>())
        {
            if (running.m_Kind == kind)
            {
                running.enabled = false;
                Destroy(running);
            }
        }
        iTween t = target.AddComponent<iTween>();
        t.m_Kind = kind;
        t.m_Points = points;
        t.m_Local = local;
        t.m_Time = args.ContainsKey("time") ? (float)args["time"] : 1f;
    }

    void Update()
    {
        m_Elapsed += Time.deltaTime;
        float f = m_Time <= 0 ? 1 : Mathf.Clamp01(m_Elapsed / m_Time);
        // Each leg of the path takes an equal share of the time.
        float along = f * (m_Points.Length - 1);
        int leg = Mathf.Min((int)along, m_Points.Length - 2);
        Vector3 p = Vector3.Lerp(m_Points[leg], m_Points[leg + 1], along - leg);
        if (m_Kind == "scale") transform.localScale = p;
        else if (m_Local) transform.localPosition = p;
        else transform.position = p;
        if (f >= 1) Destroy(this);
    }
}
