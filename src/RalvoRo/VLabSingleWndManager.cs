/*
 * Keeps at most one named UI window open at a time. It remembers the current window name and
 * closes the previous window through VLabUIComponent whenever another name is set. Passing null
 * closes the current window and forgets it. CheckSingleClick closes the current window when a
 * click position falls outside it, with an exception for the object selection window.
 */
using System;
using RalvoRo.UI;
using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// 单一ui窗口管理器
    /// 在只允许屏幕上出现一个窗口的情况下使用
    /// 如果出现新的窗口，会关闭之前窗口
    /// </summary>
    public class VLabSingleWndManager
    {
        private string _currentWndName = null;

        /// <summary>
        /// 设置当前活动的窗口
        /// </summary>
        /// <param name="wndName">ui窗口名字</param>
        public void SetCurrentWnd(string wndName)
        {
            if (!string.IsNullOrEmpty(_currentWndName))
            {
                // Setting the same name again does nothing, so the open window is not closed.
                if (_currentWndName.Equals(wndName))
                {
                    return;
                }
                SingletonBehaviour<VLabUIComponent>.Instance.CloseWnd(_currentWndName);
            }

            _currentWndName = wndName;
        }

        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        public void CloseCurrentWnd()
        {
            SetCurrentWnd(null);
        }

        /// <summary>
        /// 获取当前界面窗口
        /// </summary>
        /// <returns></returns>
        public Transform GetCurrentWnd()
        {
            // Returns null when no name is set or when the UI component finds no window by that
            // name.
            if (!string.IsNullOrEmpty(_currentWndName))
            {
                VLabWndBase wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd(_currentWndName);
                if (wnd != null)
                {
                    return wnd.transform;
                }
            }

            return null;
        }

        /// <summary>
        /// 底图点击检查
        /// </summary>
        /// <param name="pos"></param>
        public void CheckSingleClick(Vector3 pos)
        {
            if (!string.IsNullOrEmpty(_currentWndName))
            {
                VLabWndBase wnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd(_currentWndName);
                if (null != wnd)
                {
                    if (!wnd.IsPointerOnWnd(pos))
                    {
                        // For the selection window, a click outside it is ignored if the pointer
                        // is on the edit window, or if an intro window exists at all, whatever the
                        // pointer position.
                        if(wnd is LabObjClick)
                        {
                            //在labobj选择窗口打开的时候，如果鼠标点击在编辑窗口或是介绍窗口上时，不关闭窗口
                            LabObjEdit editWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabObjEdit>();
                            LabObjIntroWnd introWnd = SingletonBehaviour<VLabUIComponent>.Instance.FindWnd<LabObjIntroWnd>();
                            if ((editWnd && editWnd.IsPointerOnWnd(pos))|| introWnd!=null)
                            {
                                return;
                            }
                        }
                        CloseCurrentWnd();
                    }
                }
            }

        }
    }
}
