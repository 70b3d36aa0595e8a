namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// The contract the layout settings manager is exported under; it routes the window layouts to the current view mode.
    /// </summary>
    public interface ILayoutSettingsManager
    {
    }
}
