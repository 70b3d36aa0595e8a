namespace Callalor.DDP.BaseUtils.NativeImplementation
{
    /// <summary>
    /// The relationship GetWindow looks a window up by.
    /// </summary>
    public enum GetWindowCommand : uint
    {
        /// <summary>The window's owner.</summary>
        GW_OWNER = 4
    }
}
