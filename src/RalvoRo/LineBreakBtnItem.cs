/*
 * A 3D-group button placed over one node of a lab line object. SetLink stores the line id and node
 * data, then SetBreakLineUI finds the line's GameObject through LabObjectIdManager and
 * LabObjectManager, finds the node's child transform and projects its world position to screen.
 * Clicking breaks that node's link through ParaDataManager and closes the editor's current window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VLabGeneralAbility;
using RalvoRo.LabFramework;


namespace RalvoRo
{
    [UI.VLabWnd(UI.WndGroupType.UI3D , UI.WndModelType.UI_Model_Auto)]
    public class LineBreakBtnItem : UI.VLabWndBase
    {
        public Button btn;
        private string _lineId;
        private VLabDataManager.LineNodeData _nodeId;
        protected override void InitWnd()
        {
            base.InitWnd();
            btn.onClick.AddListener(LineBreakClick);
        }

        /// <summary>
        /// A false result means the button could not be placed, and the window has already been
        /// closed.
        /// </summary>
        public bool SetLink(string id,VLabDataManager.LineNodeData nodeId,Transform parent)
        {
            _lineId = id;
            _nodeId = nodeId;
            return SetBreakLineUI(parent);
        }
        public void LineBreakClick()
        {
            MonoSingleton<VLabDataManager.ParaDataManager>.Instance.BreakLineNodeLink(_lineId,_nodeId.id);
            MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
        }

        public bool SetBreakLineUI(Transform parent)
        {
            // Each failed lookup below closes the window and returns false before any positioning
            // happens.
            if (string.IsNullOrEmpty(_lineId) || string.IsNullOrEmpty(_nodeId.id))
            {
                CloseWnd();
                return false;
            }
            string id = LabObjectIdManager.Instance.GetGuid(_lineId);
            if (string.IsNullOrEmpty(id))
            {
                CloseWnd();
                return false;
            }
            GameObject go = LabObjectManager.Instance.GetLabObjGoByID(id);
            if (null == go)
            {
                CloseWnd();
                return false;
            }
            
            Transform node = go.transform.Find(_nodeId.path);
            if (null == node)
            {
                CloseWnd();
                return false;
            }
            Vector3 worldpos = node.position;
            var sceenPos = LabCameraMgr.Instance.GetCamera().CameraObject.WorldToScreenPoint(worldpos);

            UIUtil.SetUIPos(gameObject, sceenPos, new Vector2(0, 0));

            // Passing true for worldPositionStays keeps the screen position just set while the
            // button moves under the new parent.
            transform.SetParent(parent, true);
            return true;
        }
    }
}
