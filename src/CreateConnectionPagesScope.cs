using System;

namespace RvtSteelConnectionsUI
{
  public class CreateConnectionPagesScope : IDisposable
  {
    // set while connection pages are being created, so that data modifications
    // made meanwhile can be ignored.
    public static bool IsCreatingPages { get; private set; }

    /// <summary>
    /// The flag is static, so every instance and every thread shares it.
    /// </summary>
    public CreateConnectionPagesScope() { IsCreatingPages = true; }
    ~CreateConnectionPagesScope() { Dispose(); }

    public void Dispose()  { IsCreatingPages = false; GC.SuppressFinalize(this); }
  }
}
