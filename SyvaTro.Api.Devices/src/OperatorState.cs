namespace SyvaTro.Api.Devices
{
    /// <summary>
    /// Operator while this client holds the control token, Viewer otherwise.
    /// </summary>
    public enum OperatorState
    {
        Viewer,
        Operator
    }
}
