/*
 * Scans for project templates, handing each one found to a callback, and builds fixed template
 * entries from a name, command and icon; isDefault is false unless given.
 */
using System.Windows.Input;

namespace MelmeNix.Application.Services {
    public interface IProjectTemplateScanningService {
        void ScanProjectTemplates(ProjectTemplateFoundHandler projectTemplateFoundCallback);
        IProjectTemplateInfo CreateConstantProjectTemplate(string templateName, ICommand command, string uriIcon, bool isDefault = false);
    }
}
