namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// None is the default value zero, so an unset ToolWindowType means no tool window.
    /// </summary>
    public enum ToolWindowType
    {
        None,
        Network,
        Monitor,
        ErrorLog,
        DeviceCatalog,
        GeneralInfo
    }
}
