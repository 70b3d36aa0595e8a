namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Values are used as backstage tab indices, so keep the numbers in tab order.
    /// </summary>
    public enum BackstageTabs
    {
        Info = 0,
        New = 1,
        Open = 2,
        Save = 3,
        SaveAs = 4,
        Export = 5,
        Close = 6,
        About = 7,
        Options = 8,
        // The names the shell and the views use.
        OpenTab = Open,
        RecentProject = Open
    }
}
