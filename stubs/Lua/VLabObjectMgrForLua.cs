// Stands in for the Lua object runtime: it makes and destroys the lab objects' GameObjects and takes the changes the player makes to them.
// It places an object where its data's "Position" says, gives a wire the ends its "LineLeaps" name (drawn
// between the objects they link) and an observed object the node its "ObserveCamera" path names.
// It hears the user's clicks on the bench and answers with the lab action on the object under the point
// (the one the scene camera projects within a few pixels, the nearest), and deletes the clicked one on the
// Delete key when its data lets it be deleted. A left-button press on an object and a move of the mouse
// move the object over the lab's move plane, told as "Dragging" ("Moving", then "EndMove") and "EndDrag".
// A repair is told back as "LabObjectStateChanged".
using System.Collections.Generic;
using LitJson;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.VLabDataManager;
using UnityEngine;
using VLabGeneralAbility;

namespace VLabObjectMgr
{
    public class VLabObjectMgrForLua : Singleton<VLabObjectMgrForLua>, IMsgSender, IMsgReceiver
    {
        /// <summary>How near, in pixels, a click must come to an object's screen point to hit it.</summary>
        private const float HitPixels = 8;

        /// <summary>What the player asked of the runtime, as "Method(arg,...)".</summary>
        public readonly List<string> Calls = new List<string>();

        private int m_LastEntityId;

        /// <summary>The entity id of the object the user clicked last.</summary>
        private string m_Selected;

        public VLabObjectMgrForLua()
        {
            this.RegisterMsgLabAction("*", OnLabAction);
            this.RegisterMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj", OnDeleteKey);
            this.RegisterMsgByChannel(MsgChannel.Stage, "SingleClick", OnSingleClick);
        }

        /// <summary>
        /// Makes the object's GameObject under the lab node, registers it with a new entity id, tells
        /// the player with "Create" (channel Data) and returns its guid.
        /// </summary>
        public string CreateLabObject(string guid, int labObjType, string key, JsonData jsonData, bool isDisplay)
        {
            jsonData["isDisplay"] = isDisplay;
            GameObject go = new GameObject(guid);
            go.transform.SetParent(LabEnv.NodeLab.transform, false);
            JsonData position = ParaDataManager.Member(jsonData, "Position");
            if (position != null)
            {
                float[] p = JsonMapper.ToObject<float[]>(position.ToJson());
                go.transform.localPosition = new Vector3(p[0], p[1], p[2]);
            }
            JsonData path = ParaDataManager.Member(ParaDataManager.Member(jsonData, "ObserveCamera"), "Path");
            if (path != null)
            {
                Part(go, path.ToString());
            }
            go.transform.parent.gameObject.GetOrAddComponent<BenchDrag>();
            LabObjectManager.Instance.AddLabObj(guid, go, jsonData);
            string entityId = (++m_LastEntityId).ToString();
            MonoSingleton<LabObjectIdManager>.Instance.AddId(entityId, guid);
            DrawWires();
            this.SendMsgByChannel(MsgChannel.Data, "Create", new LabObjectId { entityID = entityId, guid = guid });
            return guid;
        }

        /// <summary>The node at a path under the object, made where it is missing.</summary>
        private static Transform Part(GameObject go, string path)
        {
            Transform node = go.transform;
            foreach (string name in path.Split('/'))
            {
                Transform child = node.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    child.SetParent(node, false);
                }
                node = child;
            }
            return node;
        }

        private static void DrawWires()
        {
            foreach (string wire in LabObjectManager.Instance.GetAllKeys())
            {
                DrawWire(LabObjectManager.Instance.GetLabObjGoByID(wire), LabObjectManager.Instance.GetLabObjJsonDataByID(wire));
            }
        }

        /// <summary>A wire's ends, over the objects that its "LineLeaps" link where they are made, and the line between them.</summary>
        private static void DrawWire(GameObject go, JsonData json)
        {
            JsonData leaps = ParaDataManager.Member(json, "LineLeaps");
            if (go == null || leaps == null)
            {
                return;
            }
            Vector3[] points = new Vector3[leaps.Count];
            for (int i = 0; i < leaps.Count; i++)
            {
                Transform end = Part(go, leaps[i]["path"].ToString());
                GameObject node = LabObjectManager.Instance.GetLabObjGoByID(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(leaps[i]["id"].ToString()));
                if (node != null)
                {
                    end.position = node.transform.position;
                }
                points[i] = end.position;
            }
            go.GetOrAddComponent<LineDraw>().GetComponent<LineRenderer>().SetPositions(points);
        }

        private void OnLabAction(string name, object content)
        {
            if ((name == "LeftClick" || name == "RightClick" || name == "LeapClick") && content is LabObjectActionData data) m_Selected = data.id;
            else if (name == "BlankClick") m_Selected = null;
        }

        /// <summary>
        /// A click on the bench (not over the UI): "RightClick" for the right button, "LeapClick" on a
        /// junction (an object with link lines), else "LeftClick", on the object hit; "BlankClick" where none is.
        /// </summary>
        private void OnSingleClick(string name, object content)
        {
            Vector3 point = (Vector3)content;
            if (ViewHelper.IsPointerOverUIObject(new List<Transform>()))
            {
                return;
            }
            string hit = Hit(point);
            string action = hit == null ? "BlankClick"
                : Input.GetMouseButtonUp(1) ? "RightClick"
                : ParaDataManager.Instance.GetLinkLines(hit) != null ? "LeapClick" : "LeftClick";
            this.SendMsgLabAction(action, new LabObjectActionData { id = hit, screenPos = point });
        }

        /// <summary>The entity id of the object nearest to a screen point within HitPixels of it, or null.</summary>
        private static string Hit(Vector3 point)
        {
            string hit = null;
            float nearest = HitPixels;
            foreach (string guid in LabObjectManager.Instance.GetAllKeys())
            {
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(guid);
                if (go == null || !go.activeInHierarchy) continue;
                Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
                float distance = Vector2.Distance(screen, point);
                if (screen.z > 0 && distance <= nearest)
                {
                    nearest = distance;
                    hit = MonoSingleton<LabObjectIdManager>.Instance.GetEntityId(guid);
                }
            }
            return hit;
        }

        /// <summary>
        /// On the lab node: the left button pressed on an object (not over the UI) and the mouse moved put
        /// the object where the pointer meets the lab's move plane, and its wires' ends with it.
        /// </summary>
        private class BenchDrag : MonoBehaviour
        {
            private string m_Pressed;
            private Vector3 m_Last;
            private bool m_Moved;

            void Update()
            {
                Vector3 mouse = Input.mousePosition;
                if (Input.GetMouseButtonDown(0))
                {
                    m_Pressed = ViewHelper.IsPointerOverUIObject(new List<Transform>()) ? null : Hit(mouse);
                    m_Last = mouse;
                    m_Moved = false;
                }
                if (m_Pressed == null) return;
                if (!Input.GetMouseButton(0))
                {
                    if (m_Moved)
                    {
                        Instance.SendMsgLabAction("Dragging", new LabObjectActionData { id = m_Pressed, type = "EndMove" });
                        Instance.SendMsgLabAction("EndDrag", new LabObjectActionData { id = m_Pressed });
                    }
                    m_Pressed = null;
                    return;
                }
                Transform plane = LabEnv.NodeLab.LabMovePlane;
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(m_Pressed));
                Vector3 point;
                if (go != null && plane != null && Vector2.Distance(mouse, m_Last) >= 0.1f
                    && LabCameraMgr.Instance.GetCamera(LabCameraType.Camera).ScreenPointToWorldPointInRectangle(plane, mouse, out point))
                {
                    m_Last = mouse;
                    m_Moved = true;
                    go.transform.position = point;
                    DrawWires();
                    Instance.SendMsgLabAction("Dragging", new LabObjectActionData { id = m_Pressed, type = "Moving" });
                }
            }
        }

        /// <summary>
        /// The Delete key (a message without ids): deletes the clicked object when its parameters let it be
        /// deleted, and tells the player its guid with the same message.
        /// </summary>
        private void OnDeleteKey(string name, object content)
        {
            if (content != null || string.IsNullOrEmpty(m_Selected)) return;
            LabObjectParameter parameter = ParaDataManager.Instance.GetParams(m_Selected);
            if (parameter == null || !parameter.CanDelete) return;
            string guid = MonoSingleton<LabObjectIdManager>.Instance.GetGuid(m_Selected);
            m_Selected = null;
            if (string.IsNullOrEmpty(guid)) return;
            string[] ids = DestroyLabObject(new[] { guid });
            if (ids.Length > 0) this.SendMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj", ids);
        }

        /// <summary>
        /// Destroys the objects it knows and returns their guids. Their entity ids stay mapped:
        /// the player unmaps them once it has dealt with the deletion.
        /// </summary>
        public string[] DestroyLabObject(string[] guids)
        {
            List<string> destroyed = new List<string>();
            foreach (string guid in guids)
            {
                GameObject go = LabObjectManager.Instance.GetLabObjGoByID(guid);
                if (LabObjectManager.Instance.RemoveLabObj(guid))
                {
                    Object.Destroy(go);
                    destroyed.Add(guid);
                }
            }
            return destroyed.ToArray();
        }

        public string[] DestroyLabObject(string guid)
        {
            return DestroyLabObject(new[] { guid });
        }

        public void DestroyAllLabObject()
        {
            DestroyLabObject(LabObjectManager.Instance.GetAllKeys().ToArray());
        }

        /// <summary>
        /// An element's data was changed: the runtime answers with "ElementParamsUpdate", and a repaired
        /// element's new state with "LabObjectStateChanged".
        /// </summary>
        public void CallLabObject(string entityId, string method, params object[] args)
        {
            Call(method, args);
            this.SendMsgByChannel(MsgChannel.UIEHS, "ElementParamsUpdate", entityId);
            if (method == "FixElement")
            {
                this.SendMsgByChannel(MsgChannel.Data, "LabObjectStateChanged", new LabObjectBoolData { id = entityId, isTrue = true });
            }
        }

        public void Call(string method, params object[] args)
        {
            Calls.Add(method + "(" + string.Join(",", args) + ")");
        }
    }
}
