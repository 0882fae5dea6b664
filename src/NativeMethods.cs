/*
 * Declares the user32 functions the add-in calls natively. WPFControlHost reads and rewrites a
 * page window's style and sets or clears its parent, which turns an engine popup into a child of
 * the host.
 */
using System;
using System.Runtime.InteropServices;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// user32 functions used to host and drive the native page windows.
    /// </summary>
    internal static class NativeMethods
    {
        internal const int GWL_STYLE = -16;
        internal const int WS_CHILD = 0x40000000;
        /// <summary>
        /// 0x80000000 is above int.MaxValue, so unchecked reinterprets its bits as a negative int
        /// for the style mask.
        /// </summary>
        internal const int WS_POPUP = unchecked((int)0x80000000);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Because SetLastError is set, a false result can be explained through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
