using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// Hosts a native page window in WPF. The window becomes a child of the host while the host
    /// holds it; ReleaseHwnd gives it up, so the host neither keeps nor destroys it afterwards.
    /// </summary>
    public class WPFControlHost : HwndHost, IDisposePage
    {
        IntPtr _childHwnd;

        /// <summary>
        /// Raised for each message of the hosted window, before the window handles it.
        /// </summary>
        public event HwndSourceHook HookMessages;

        public WPFControlHost(IntPtr childHwnd)
        {
            _childHwnd = childHwnd;
            MessageHook += OnMessageHook;
        }

        public IntPtr ChildHwnd
        {
            get { return _childHwnd; }
        }

        public void ReleaseHwnd()
        {
            if (_childHwnd != IntPtr.Zero)
            {
                NativeMethods.SetParent(_childHwnd, IntPtr.Zero);
                _childHwnd = IntPtr.Zero;
            }
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // A popup window cannot be parented, so its style is turned into a child's first.
            int style = NativeMethods.GetWindowLong(_childHwnd, NativeMethods.GWL_STYLE);
            NativeMethods.SetWindowLong(_childHwnd, NativeMethods.GWL_STYLE, (style & ~NativeMethods.WS_POPUP) | NativeMethods.WS_CHILD);
            NativeMethods.SetParent(_childHwnd, hwndParent.Handle);
            return new HandleRef(this, _childHwnd);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // The pages belong to the engine and are destroyed by whoever asked for them; a window
            // still held here is only detached.
            ReleaseHwnd();
        }

        IntPtr OnMessageHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (HookMessages != null)
                return HookMessages(hwnd, msg, wParam, lParam, ref handled);
            return IntPtr.Zero;
        }
    }
}
