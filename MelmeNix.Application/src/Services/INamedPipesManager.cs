/*
 * Creates and serves named pipes, and maps a project file path to a pipe name, either generated or
 * discovered.
 */
namespace MelmeNix.Application.Services
{
    public interface INamedPipesManager
    {
        bool CreatePipe(string pipeName);

        void StartServer();

        void StopServer();

        string GenerateNamedPipeByProjectFilePath(string filePath);

        string DiscoverMatchedNamedPipeByProjectFilePath(string filePath);
    }
}
