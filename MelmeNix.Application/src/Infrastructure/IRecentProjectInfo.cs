/*
 * Describes a recent project entry: name, file path, display path, full path, icon, automation id
 * and a settable command.
 */
namespace MelmeNix.Application.Infrastructure
{
    using System.Windows.Input;
    using System.Windows.Media;

    public interface IRecentProjectInfo
    {
        string ProjectName { get; set; }

        string ProjectFilePath { get; set; }
        
        string AutomationId { get; }

        string ProjectFullPath { get; }

        ICommand Command { get; set; }

        string DisplayProjectFilePath { get; }

        ImageSource ProjectIcon { get; }
    }
}
