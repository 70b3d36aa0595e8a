namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs
{
    /// <summary>
    /// How the user closed a file dialog.
    /// </summary>
    public enum FileDialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        // The spelling some callers use.
        Ok = OK
    }
}
