/*
 * A recently used file, exposed as its name, path and full name.
 */
namespace MelmeNix.Application.Services
{
    public interface IRecentFile
    {
        string FileName { get; }
        string FilePath { get; }

        string FileFullName { get; }
    }
}
