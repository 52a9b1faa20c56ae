/*
 * Turns raw input, polled each frame, into stage messages and actions. Short clicks become a
 * "SingleClick" message with the pointer position, and the held Delete key becomes a delete
 * request. Ctrl+Shift+O saves a screenshot next to the loaded lab file. A change of screen size
 * rescales the open object windows and repositions the exit button. Fields carry state between
 * frames: the mouse-down pair matches a release to its press, lastSnapTime throttles snapshots,
 * and the stored screen size detects resizes.
 */
using UnityEngine;
using RalvoRo.LabEvent;
using RalvoRo.UI;
using VLabObjectMgr;

namespace RalvoRo
{
    public class CenterStageEvent : MonoBehaviour, IMsgSender
    {
        /// <summary>
        /// Set on any left or right press, and a release of either button is measured against the
        /// latest press, so a left press followed by a right release also counts as a click.
        /// </summary>
        float mouseButtonDownTime = 0f;
        Vector2 mouseDownPos;
        float lastSnapTime;
        void Update()
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                mouseButtonDownTime = Time.realtimeSinceStartup;
                mouseDownPos = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                // Example: a press at 3.00 s and a release at 3.15 s with the pointer unmoved
                // gives 0.15 s and distance 0, so a click is sent. Holding for 0.2 s or moving the
                // pointer 0.1 pixel or more sends nothing.
                if (Time.realtimeSinceStartup - mouseButtonDownTime < 0.2f && Vector2.Distance(Input.mousePosition, mouseDownPos) < 0.1f)  //点击时间小于0.2s且点击坐标差值小于0.1, 视为单击
                {
                    SingleClick(Input.mousePosition);
                }
            }
            // GetKey is true on every frame the key is held, so the delete message goes out once
            // per frame until the key is released.
            if (Input.GetKey(KeyCode.Delete))
            {
                KeyDeleteDown();
            }
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    if (Input.GetKey(KeyCode.O))
                    {
                        // Held keys would otherwise fire every frame, so this gap allows one
                        // snapshot per second. Because lastSnapTime starts at 0, nothing is taken
                        // in the first second after startup.
                        if (Time.realtimeSinceStartup - lastSnapTime > 1f)
                        {
                            lastSnapTime = Time.realtimeSinceStartup;
                            Snapshot();
                        }
                    }
                }
            }
            if (Mathf.Abs(Screen.width - screenWidth) > 0.1f || Mathf.Abs(Screen.height - screenHeith) > 0.1f)
            {
                screenWidth = Screen.width;
                screenHeith = Screen.height;
                ResetWndScale();
            }
        }

        /// <summary>
        /// Seeded with 1920x1080, so the first frame at any other resolution calls ResetWndScale
        /// once. At exactly 1920x1080 it waits for a real change.
        /// </summary>
        private float screenWidth = 1920;
        private float screenHeith = 1080;
        void ResetWndScale()
        {
            // Windows that are closed or inactive are skipped and are not rescaled here.
            this.SendMsgByChannel(MsgChannel.Stage, "ScreenScaleChange", null);
            LabObjEdit labObjEdit = VLabUIComponent.Instance.FindWnd<LabObjEdit>();
            if (labObjEdit && labObjEdit.gameObject.activeSelf)
            {
                UIUtil.SetScale(labObjEdit.transform);
            }
            LabObjFixClickWnd labObjFixClickWnd = VLabUIComponent.Instance.FindWnd<LabObjFixClickWnd>();
            if (labObjFixClickWnd && labObjFixClickWnd.gameObject.activeSelf)
            {
                UIUtil.SetScale(labObjFixClickWnd.transform);
            }
            LabObjIntroWnd labObjIntroWnd = VLabUIComponent.Instance.FindWnd<LabObjIntroWnd>();
            if (labObjIntroWnd && labObjIntroWnd.gameObject.activeSelf)
            {
                UIUtil.SetScale(labObjIntroWnd.transform);
            }
            LabObjClick labObjClick = VLabUIComponent.Instance.FindWnd<LabObjClick>();
            if (labObjClick && labObjClick.gameObject.activeSelf)
            {
                labObjClick.SetScale();
            }
            PlayerBtnExit playerBtnExit = VLabUIComponent.Instance.FindWnd<PlayerBtnExit>();
            if (playerBtnExit && playerBtnExit.gameObject.activeSelf)
            {
                playerBtnExit.SetWndPos();
            }
        }

        void SingleClick(Vector3 mousePos)
        {
            this.SendMsgByChannel(MsgChannel.Stage, "SingleClick", mousePos);
        }

        void KeyDeleteDown()
        {
            this.SendMsgByChannel(MsgChannel.Stage, "LuaProactiveDeleteLabObj", null);
        }

        void Snapshot()
        {
            string loadLabPath;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                // In the Unity editor the path comes from LuaCallBack, and in a player build it
                // comes from PptConnection.
                loadLabPath = LuaCallBack.Instance.GetLabFilePath();
            }
            else
            {
                loadLabPath = PptConnection.GetLoadLabPath();
            }

            // string.Replace swaps every occurrence of the lab suffix, so the picture is written
            // beside the lab file with a .png extension.
            loadLabPath = loadLabPath.Replace(LabConstants.LabFileSuffix,".png");
            // Cleared first so that windows excluded by an earlier snapshot do not carry over.
            // Only the exit button is hidden from this capture.
            SnapshotManager.Instance.excludeUI.Clear();
            PlayerBtnExit playerBtnExit = VLabUIComponent.Instance.FindWnd<PlayerBtnExit>();
            if (null != playerBtnExit)
            {
                SnapshotManager.Instance.excludeUI.Add(playerBtnExit.gameObject);
            }
            SnapshotManager.Instance.SnapshotAndSave(loadLabPath);
        }
    }
}
