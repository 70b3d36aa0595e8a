/*
 * Keeps the file dialog extension's exception texts as fixed English string constants; being
 * const, they are copied into each calling assembly when it is compiled, so changing one requires
 * rebuilding those callers.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Resources
{
    /// <summary>
    /// The texts of the file dialog extension's exceptions.
    /// </summary>
    internal static class FileDialogExtensionMessages
    {
        internal const string FileDialogExceptionDefaultText = "The file dialog reported an error.";
        internal const string ShellExceptionDefaultText = "The shell reported an error.";
        internal const string RadioButtonListIndexOutOfBounds = "The selected index is outside the list of radio buttons.";
    }
}
