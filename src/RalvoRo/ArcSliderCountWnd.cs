/*
 * Shows the amount readout that sits beside the arc slider. ArcSliderWnd opens it, places it next
 * to the receiving object with ReSetPoint, and feeds it slider data through ValueChange. One panel
 * holds a single reading and another holds two, with liquids shown in ml and other types in g.
 */
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    [VLabWnd(WndGroupType.World, WndModelType.Normal)]
    public class ArcSliderCountWnd : VLabWndBase
    {
        Transform sigleTrans;
        Transform mutilTrans;

        Text sigleText;
        Text mutilText1;
        Text mutilText2;
        Camera UICamera;
        public void Awake()
        {
            UICamera = LabCameraMgr.Instance.GetCamera(LabCameraType.UI).CameraObject;
            sigleTrans = transform.Find("sigle");
            mutilTrans = transform.Find("mutil");
            sigleText = transform.Find("sigle/text").GetComponent<Text>();
            mutilText1 = transform.Find("mutil/text1").GetComponent<Text>();
            mutilText2 =transform.Find("mutil/text2").GetComponent<Text>();         
    }
        protected override void OnOpen()
        {
        }
        public void ReSetPoint(GameObject acceptPourObj)
        {
            Vector3 conetatind = LabCameraMgr.Instance.GetCamera(LabCameraType.Main).CameraObject.WorldToScreenPoint(acceptPourObj.transform.position);
            Vector2 point = new Vector2();
            // The world position is projected to screen space with the main camera, then into the
            // parent's local space with the UI camera, because this window is anchored inside its
            // parent.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.GetComponent<RectTransform>(), conetatind, UICamera, out point);
            // The fixed offset puts the readout 115 units left of and 10 units above the object's
            // projected point.
            transform.GetComponent<RectTransform>().anchoredPosition = point + new Vector2(-115, 10);
        }
        public void ValueChange(List<VlabArcType.VlabArcData> VlabArcDatas)
        {
            // With two or more entries only the first two are read: a liquid entry writes text1
            // and any other type writes text2, so two liquids leave text2 unchanged and the second
            // one wins in text1.
            if (VlabArcDatas.Count>=2)
            {
                sigleTrans.gameObject.SetActive(false);
                mutilTrans.gameObject.SetActive(true);
                for (int i = 0; i < 2; i++)
                {
                    VlabArcType.VlabArcData v1 = VlabArcDatas[i];
                    if (v1.objType==VlabArcType.ObjType.Liquid)
                    {
                        mutilText1.text = v1.count.ToString() + " ml";
                    }
                    else
                    {
                        mutilText2.text = v1.count.ToString() + "  g";
                    }
                }
            }
            else
            {
                sigleTrans.gameObject.SetActive(true);
                mutilTrans.gameObject.SetActive(false);
                // ArcSliderWnd returns early on an empty list before calling, so index 0 exists on
                // that path.
                VlabArcType.VlabArcData v1 = VlabArcDatas[0];
                if (v1.objType == VlabArcType.ObjType.Liquid)
                {
                    sigleText.text = v1.count.ToString() + " ml";
                }
                else
                {
                    sigleText.text = v1.count.ToString() + "  g";
                }
            }
        }
    }
}
