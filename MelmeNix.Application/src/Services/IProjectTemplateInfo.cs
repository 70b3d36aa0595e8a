/*
 * Describes one project template entry: its name, full and icon paths, default flag, open command
 * and automation identifier, all settable.
 */
using System.Windows.Input;

namespace MelmeNix.Application.Services {
    public interface IProjectTemplateInfo {
        string TemplateName { get; set; }
        string TemplateFullPath { get; set; }
        string TemplateIconPath { get; set; }
        bool IsDefault { get; set; }
        ICommand OpenProjectTemplateCommand { get; set; }
        string AutomationId { get; set; }
    }
}
