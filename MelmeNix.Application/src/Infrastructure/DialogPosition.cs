namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Where a dialog opens relative to its owner or the screen.
    /// </summary>
    public enum DialogPosition
    {
        Default = 0,
        CenterOfOwner = 1,
        CenterOfScreen = 2,
        // The names the dialogs' view models use.
        CenterOwner = CenterOfOwner,
        CenterScreen = CenterOfScreen,
        Center = CenterOfScreen
    }
}
