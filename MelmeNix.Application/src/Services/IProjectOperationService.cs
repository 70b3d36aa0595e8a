/*
 * Opens, imports or creates a project from the command line, or opens or creates one directly.
 */
namespace MelmeNix.Application.Services
{
    public interface IProjectOperationService
    {
        void OpenProjectFromCommandLine();

        void ImportProjectFromCommandLine();

        void CreateNewProjectFromCommandLine();

        void OpenProject(string projectFile);

        void CreateNewProject();
    }
}
