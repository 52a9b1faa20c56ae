// Stands in for the Lua object runtime: it makes and destroys the lab objects' GameObjects and takes the changes the player makes to them.
// While it holds objects it hears which one the user clicks, and deletes that one on the Delete key.
using System.Collections.Generic;
using LitJson;
using RalvoRo;
using RalvoRo.LabEvent;
using UnityEngine;

namespace VLabObjectMgr
{
    public class VLabObjectMgrForLua : Singleton<VLabObjectMgrForLua>, IMsgSender, IMsgReceiver
    {
        /// <summary>What the player asked of the runtime, as "Method(arg,...)".</summary>
        public readonly List<string> Calls = new List<string>();

        private int m_LastEntityId;

        /// <summary>The entity id of the object the user clicked last.</summary>
        private string m_Selected;

        /// <summary>
        /// Makes the object's GameObject under the lab node, registers it with a new entity id, tells
        /// the player with "Create" (channel Data) and returns its guid.
        /// </summary>
        public string CreateLabObject(string guid, int labObjType, string key, JsonData jsonData, bool isDisplay)
        {
            jsonData["isDisplay"] = isDisplay;
            GameObject go = new GameObject(guid);
            go.transform.SetParent(LabEnv.NodeLab.transform, false);
            LabObjectManager.Instance.AddLabObj(guid, go, jsonData);
            string entityId = (++m_LastEntityId).ToString();
            MonoSingleton<LabObjectIdManager>.Instance.AddId(entityId, guid);
            this.SendMsgByChannel(MsgChannel.Data, "Create", new LabObjectId { entityID = entityId, guid = guid });
            Listen();
            return guid;
        }

        private void Listen()
        {
            this.UnRegisterMsgLabAction("*");
            this.RegisterMsgLabAction("*", OnLabAction);
            this.UnRegisterMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj");
            this.RegisterMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj", OnDeleteKey);
        }

        private void OnLabAction(string name, object content)
        {
            if ((name == "LeftClick" || name == "RightClick") && content is LabObjectActionData data) m_Selected = data.id;
            else if (name == "BlankClick") m_Selected = null;
        }

        /// <summary>
        /// The Delete key (a message without ids): deletes the clicked object and tells the player its guid
        /// with the same message.
        /// </summary>
        private void OnDeleteKey(string name, object content)
        {
            if (content != null || string.IsNullOrEmpty(m_Selected)) return;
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
        /// An element's data was changed: the runtime answers with "ElementParamsUpdate".
        /// </summary>
        public void CallLabObject(string entityId, string method, params object[] args)
        {
            Call(method, args);
            this.SendMsgByChannel(MsgChannel.UIEHS, "ElementParamsUpdate", entityId);
        }

        public void Call(string method, params object[] args)
        {
            Calls.Add(method + "(" + string.Join(",", args) + ")");
        }
    }
}
