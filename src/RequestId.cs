namespace RvtSteelConnectionsUI
{
    /// <summary>
    /// What a request queued on SteelConnectionPagesHandler asks for once access is granted.
    /// </summary>
    public enum RequestId
    {
        None,
        UpdateParameters,
        UpdateCodeCheckParameters,
        PostInvalidParamWarning
    }
}
