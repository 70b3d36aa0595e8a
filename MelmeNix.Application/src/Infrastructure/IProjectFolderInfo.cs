/*
 * Holds a settable project folder path.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IProjectFolderInfo
    {
        string FolderPath { get; set; }
    }
}
