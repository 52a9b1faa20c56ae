/*
 * Routes lab-object action messages to UI reactions in the editor. Init subscribes one callback to
 * every action name through the "*" pattern. A switch then sends each known name to a handler.
 * Handlers that need an object cast the content, return when the cast or id fails, record the id
 * in VLabEditor.lastOperateEquipObjectEntityId, and then open, close or refresh windows. Blank
 * clicks clear that shared id instead. Init must run before any message can reach this class;
 * HandlerCenter calls it while starting up.
 */
using RalvoRo.LabEvent;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;

namespace RalvoRo
{
    public class CenterStageMsgHandler : IHandler , IMsgReceiver
    {
        public void Init()
        {
            // The wildcard subscription delivers every action name here, so the switch below has
            // to filter them.
            this.RegisterMsgLabAction("*", OnLabObjectAction);
        }

        private void OnLabObjectAction(string msgName, object content)
        {
            // Names with no case fall through silently, so a new message type does nothing until a
            // case is added for it.
            switch (msgName)
            {
                case "RightClick":
                    OnRightClickMessage(msgName, content);
                    break;
                case "CameraViewChanged":
                    MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    break;
                case "EndDrag":
                    OnLabObjDragEnd(msgName, content);
                    break;
                case "LeftClick":
                    OnLeftClickMessage(msgName, content);
                    break;
                case "LeapClick":
                    OnLeapClickMessage(msgName, content);
                    break;
                case "UserOperation":
                    OnUserOperationMessage(msgName, content);
                    break;
                case "BlankClick":
                    OnBlankClickMessage(msgName, content);
                    break;
                case "Dragging":
                    OnLabObjDragMoveBegin(msgName, content);
                    break;
            }
        }
        /// <summary>
        /// The circuit-leap view opens only when the object has two or more link lines. With zero
        /// or one line, or a null array, only the last-operated id is recorded.
        /// </summary>
        private void OnLeapClickMessage(string msgName, object content) {
            var data = content as LabObjectActionData;
            if (data == null)
                return;
            if (string.IsNullOrEmpty(data.id))
                return;
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = data.id;
            var lines = MonoSingleton<ParaDataManager>.Instance.GetLinkLines(data.id);
            if (lines != null && lines.Length >= 2) {
                SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjClick>().SetCircuitLeap(data.id, lines, data.screenPos);
            }
        }
        /// <summary>
        /// This message carries LabObjectTypeData rather than LabObjectActionData, so any other
        /// payload is ignored.
        /// </summary>
        private void OnUserOperationMessage(string msgName, object content) {
            var data = content as LabObjectTypeData;
            if (data == null)
                return;

            // A Click or Move that carries InteractFlag returns early, which keeps the current
            // window open during that interaction.
            if (!string.IsNullOrEmpty(data.actType) && (data.actType == "Click" || data.actType == "Move"))
            {
                if (!string.IsNullOrEmpty(data.flag) && data.flag == "InteractFlag")
                {
                    return;
                }
            }

            // Any other operation that has a path closes the current window, unless its actType is
            // PointEnter or PointExit. Hover events therefore never close it, and an empty path or
            // actType leaves it open.
            if (!string.IsNullOrEmpty(data.path) && !string.IsNullOrEmpty(data.actType) && data.actType != "PointEnter" && data.actType != "PointExit")
            {
                MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
            }
        }

        private void OnLeftClickMessage(string msgName, object content)
        {
            var data = content as LabObjectActionData;
            if (data == null) return;
            if (string.IsNullOrEmpty(data.id)) return;
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = data.id;
            // Either Ctrl key turns a left click into a close. The id is still recorded first.
            if (UnityEngine.Input.GetKey(KeyCode.LeftControl) || UnityEngine.Input.GetKey(KeyCode.RightControl))
            {
                MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                return;
            }
            // SetData places the click window at the object's screen position; the observe window
            // for the same id opens after it.
            SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjClick>().SetData(data.id, data.screenPos);
            MonoSingleton<VLabEditor>.Instance.ShowObserveWnd(data.id);
        }
        /// <summary>
        /// A right click opens the same click window as a left click, then invokes its edit button
        /// at once. SetData must come first so that the edit action sees this object's id.
        /// </summary>
        private void OnRightClickMessage(string msgName, object content)
        {
            var data = content as LabObjectActionData;
            if (data == null) return;
            if (string.IsNullOrEmpty(data.id)) return;
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = data.id;
            LabObjClick labObjClick = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjClick>();
            labObjClick.SetData(data.id, data.screenPos);
            labObjClick.OnClickBtnEdit();
        }

        /// <summary>
        /// While a PlayHelpWnd exists, dragging only advances the help to its put step. The method
        /// returns before the id is recorded or any window changes.
        /// </summary>
        private void OnLabObjDragMoveBegin(string msgName, object content) {
            var playHelp = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<PlayHelpWnd>();
            if (playHelp) {
                playHelp.SetPutHelp();
                return;
            }

            var data = content as LabObjectActionData;
            if (data == null) return;
            if (string.IsNullOrEmpty(data.id)) return;
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = data.id;

            // A type other than EndMove or Moving records the id and does nothing else.
            if (data.type == "EndMove")
            {
                // At the end of a move the reading fades back in and the observe window reopens,
                // which undoes what the Moving branch hid.
                MonoSingleton<VLabEditor>.Instance.LabObjectWndManager.FadeInReadingItem(data.id);
                MonoSingleton<VLabEditor>.Instance.ShowObserveWnd(data.id);
                MonoSingleton<VLabEditor>.Instance.UnselectCurrentObserveItem(data.id);
            }
            else if (data.type == "Moving")
            {
                // During a move the current window and this object's number and reading texts are
                // closed so they do not trail the dragged object.
                MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                MonoSingleton<VLabEditor>.Instance.LabObjectWndManager.CloseItemNumberText(data.id);
                MonoSingleton<VLabEditor>.Instance.LabObjectWndManager.CloseItemReadingText(data.id);
            }
        }

        /// <summary>
        /// EndDrag repeats the EndMove steps except for unselecting the observe item.
        /// </summary>
        private void OnLabObjDragEnd(string msgName, object content)
        {
            var data = content as LabObjectActionData;
            if (data == null) return;
            if (string.IsNullOrEmpty(data.id)) return;
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = data.id;
            MonoSingleton<VLabEditor>.Instance.LabObjectWndManager.FadeInReadingItem(data.id);
            MonoSingleton<VLabEditor>.Instance.ShowObserveWnd(data.id);
        }

        private void OnBlankClickMessage(string msgName, object content)
        {
            // The name window closes before the cast, so it closes even when the content is null
            // or of another type.
            SingletonBehaviour<VLabUIComponent>.Instance.CloseWnd<LabObjShowNameItem>();
            var data = content as LabObjectActionData;
            if (data == null) return;
            // The last-operated id is reset to an empty string, so later code sees that no object
            // is selected.
            MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = string.Empty;
            MonoSingleton<VLabEditor>.Instance.CheckSingleClick(data.screenPos);
            MonoSingleton<VLabEditor>.Instance.RemoveCurrentObserveItemAndAutoClose();
        }
    }
}
