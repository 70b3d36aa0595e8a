/*
 * Exposes the commands to create, open, save, save as and close projects and to import from XML,
 * with property change notification.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace MelmeNix.Application.Infrastructure
{
    public interface IProjectManagementCommands : INotifyPropertyChanged
    {
        ICommand CreateNewProjectCommand { get; }

        ICommand OpenProjectCommand { get; }

        ICommand SaveProjectCommand { get; }

        ICommand SaveAsProjectCommand { get; }

        ICommand CloseProjectCommand { get; }

        ICommand ImportFromXmlCommand { get; }
    }
}
