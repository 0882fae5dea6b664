namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// A dialog page that holds a native window; the dialog releases it through this when it
    /// clears its pages.
    /// </summary>
    public interface IDisposePage
    {
        void ReleaseHwnd();
    }
}
