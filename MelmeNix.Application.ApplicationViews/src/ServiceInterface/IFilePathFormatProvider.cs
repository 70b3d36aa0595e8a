/*
 * Formats a file path for display and, from a file name, chooses the Visibility of the folder
 * path.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System.Windows;

    public interface IFilePathFormatProvider
    {
        string GetFormattedFilePath(string filePath);

        Visibility GetFolderPathVisibility(string fileName);
    }
}
