/*
 * A hint window that applies UIUtil.SetScale to itself on init and closes through VLabUIComponent.
 */
using LabModel_2_0_0;
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;
using RalvoRo.LabFramework;

namespace RalvoRo
{
    public class EquipmentHintWnd : VLabWndBase
    {


        protected override void InitWnd()
        {
            base.InitWnd();

            UIUtil.SetScale(transform);


        }



        #region 界面事件处理

        private void OnBtnClick()
        {
            CloseSelf();
        }

        #endregion

        #region 附属处理
        private void CloseSelf()
        {
            VLabUIComponent.Instance.CloseWnd<EquipmentHintWnd>();

        }

        #endregion

        /// <summary>
        /// Only this window's own rect, tested against the UI camera from LabCameraMgr, counts as
        /// inside.
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, Singleton<RalvoRo.LabFramework.LabCameraMgr>.Instance.GetCamera(LabFramework.LabCameraType.UICamera).CameraObject);
        }
    }
}
