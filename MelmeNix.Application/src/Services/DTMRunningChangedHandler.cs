namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Raised when the number of running DTMs of the project changes.
    /// </summary>
    public delegate void DTMRunningChangedHandler(object sender, int dtmCount);
}
