/*
 * A 3D-group label that shows a line's number at the midpoint of its LineDraw. The midpoint is
 * projected to screen through the IDE_3D camera, then mapped into the UI3D group root through the
 * UI3Dto2D camera and used as the anchored position.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VLabGeneralAbility;
using VLabUI;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    [UI.VLabWnd(UI.WndGroupType.UI3D, UI.WndModelType.UI_Model_Auto)]
    public class LineID : UI.VLabWndBase
    {
        public Text text;

        public void SetID(int id,string lineId,Transform parent)
        {
            text.text = id.ToString();
            // The text is set first, so a line that can't be resolved still shows its number but
            // is neither moved nor reparented.
            SetLineIDUI(lineId,parent);
        }

        public void SetLineIDUI(string lineId,Transform parent)
        {
            string id = LabObjectIdManager.Instance.GetGuid(lineId);
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            GameObject go = LabObjectManager.Instance.GetLabObjGoByID(id);
            if (null == go)
            {
                return;
            }
            // The GUID and object lookups above are the only checks, so the found object has to
            // carry a LineDraw.
            LineDraw line = go.GetComponent<LineDraw>();
            Vector3 worldpos = line.GetLineMidPosition();  
            var cam3D = LabCameraMgr.Instance.GetCamera(LabFramework.LabCameraType.UI3Dto2D).CameraObject;
            var camUI = LabCameraMgr.Instance.GetCamera(LabFramework.LabCameraType.IDE_3D).CameraObject;
            var sceenPos = camUI.WorldToScreenPoint(worldpos);
            Vector2 toPos = Vector2.zero;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(UI.VLabUIComponent.Instance.GetWndGroupRoot(UI.WndGroupType.UI3D) as RectTransform, sceenPos, cam3D, out toPos);
            (transform as RectTransform).anchoredPosition = toPos;
            transform.SetParent(parent, true);
        }
    }
}
