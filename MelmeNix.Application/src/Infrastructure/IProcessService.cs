/*
 * Starts the application for a project path and activates its main window.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IProcessService
    {
        void StartApplication(string projectPath);

        void ActivateMainWindow();
    }
}
