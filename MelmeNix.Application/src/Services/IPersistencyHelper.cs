/*
 * Turns a subdirectory name into an absolute directory path.
 */
namespace MelmeNix.Application.Services
{
    public interface IPersistencyHelper
    {
        string GetAbsoluteDirectoryPath(string subDirectory);
    }
}
