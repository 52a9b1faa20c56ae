/*
 * Each time the left button is released, gathers the transforms of whichever of several panels are
 * open, plus the editor's current window, and asks ViewHelper.IsPointerOverUIObject about them.
 * When that returns true, it tells ParaDataManager a UI click happened, closes the editor's
 * current window and removes the current observe item. The last-operated equipment id is cleared
 * only when no ObverseModeWnd is open.
 */
using RalvoRo.UI;
using RalvoRo.VLabDataManager;
using System.Collections.Generic;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 监视鼠标点击类
    /// </summary>
    public class MonitorMouseClickUI : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                // The list is rebuilt on every release so closed windows drop out. Windows that
                // FindWnd does not find are left out.
                List<Transform> uiTransforms = new List<Transform>();
                LabObjClick labObjClick = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabObjClick>();
                if (labObjClick != null)
                {
                    uiTransforms.Add((labObjClick.transform as Transform));
                }
                LabObjEdit labObjEdit = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabObjEdit>();
                if (labObjEdit != null)
                {
                    uiTransforms.Add((labObjEdit.transform as Transform));
                }
                ObserveWnd observeWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<ObserveWnd>();
                if (observeWnd != null)
                {
                    uiTransforms.Add((observeWnd.transform as Transform));
                }
                //加入监视窗和元件库
                BottomToolBarWnd bottonWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<BottomToolBarWnd>();
                if (bottonWnd != null)
                {
                    uiTransforms.Add((bottonWnd.transform as Transform));
                    // DragTargetDockbar is looked up as a sibling of the bottom toolbar, under the
                    // toolbar's parent, and is added only if found.
                    Transform dragTargetDockbar = bottonWnd.transform.parent.Find("DragTargetDockbar");
                    if(dragTargetDockbar)
                    {
                        uiTransforms.Add(dragTargetDockbar);
                    }
                }
                Transform curWnd = MonoSingleton<VLabEditor>.Instance.GetCurrentWnd();
                if (curWnd != null)
                {
                    uiTransforms.Add(curWnd);
                }
                if (ViewHelper.IsPointerOverUIObject(uiTransforms))
                {
                    // ObverseModeWnd is looked up before CloseCurrentWnd runs, so the id check
                    // uses the windows open at the moment of the click.
                    ObverseModeWnd wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<ObverseModeWnd>();
                    MonoSingleton<ParaDataManager>.Instance.OnClickUI();
                    MonoSingleton<VLabEditor>.Instance.CloseCurrentWnd();
                    if (wnd == null)
                    {
                        MonoSingleton<VLabEditor>.Instance.lastOperateEquipObjectEntityId = string.Empty;
                    }
                    MonoSingleton<VLabEditor>.Instance.RemoveCurrentObserveItemAndAutoClose();
                }
            }
        }
    }
}
