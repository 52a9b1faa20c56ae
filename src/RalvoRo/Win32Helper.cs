/*
 * Embeds the player window into a host window given as a raw handle and sizes the player to match
 * that host. Both methods ignore a zero handle. SetParentWnd reparents only when the host is not
 * already the parent, and applies the same window style, messages and show call either way.
 */
using System;
using UnityEngine;
namespace RalvoRo
{
    public static class Win32Helper
    {
        /// <summary>
        /// 根据传入的父进程句柄设置当前进程的父句柄，从而将当前程序窗口内嵌到父窗口中
        /// </summary>
        /// <param name="parentHwnd">父窗口句柄</param>
        public static void SetParentWnd(long parentHwnd)
        {
            if (0 == parentHwnd)
            {
                return;
            }
            IntPtr currentWndHwnd = IntPtr.Zero;
            currentWndHwnd = Win32.GetCurrentWindowHandle();
            IntPtr parentWndHwnd = new IntPtr(parentHwnd);
            if (parentWndHwnd != Win32.GetParent(currentWndHwnd))
            {
                Win32.SetParent(currentWndHwnd, parentWndHwnd);
                Win32.SetWindowLong(currentWndHwnd, Win32.GWL_STYLE, 3556769792u);
                Win32.SendMessage(currentWndHwnd, 6, 1, 0);
                Win32.SendMessage(currentWndHwnd, 7, 0, 0);
                Win32.ShowWindow(currentWndHwnd, 1);
            }
            else
            {
                Win32.SetWindowLong(currentWndHwnd, Win32.GWL_STYLE, 3556769792u);
                Win32.SendMessage(currentWndHwnd, 6, 1, 0);
                Win32.SendMessage(currentWndHwnd, 7, 0, 0);
                Win32.ShowWindow(currentWndHwnd, Win32.SW_SHOW);
            }
        }
        /// <summary>
        /// 调整当前程序界面大小，使与父窗口一致
        /// </summary>
        /// <param name="parentHwnd"></param>
        public static void AdjustSizeToParent(long parentHwnd)
        {
            if (0 == parentHwnd)
            {
                return;
            }
            IntPtr parentWndHwnd = new IntPtr(parentHwnd);
            RECT rct = new RECT { left = 0, right = 0, bottom = 0, top = 0 };
            // If the rectangle cannot be read, nothing is resized.
            if (Win32.GetWindowRect(parentWndHwnd, ref rct))
            {
                // Abs keeps the size positive whatever the order of the edges; a rectangle from
                // (100, 50) to (900, 650) gives 800 by 600.
                int w = Math.Abs(rct.right - rct.left);
                int h = Math.Abs(rct.top - rct.bottom);
                Win32Frame.ShowWindow(WStyle.MAXSIZE, 0, 0, w, h, true);
                // false keeps the resolution windowed rather than full screen, at the host's size.
                Screen.SetResolution(w, h, false);
            }
        } 
 
    }
}
