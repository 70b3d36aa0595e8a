/*
 * Answers project template questions: whether templates are supported, the file extension, dialog
 * filter indexes, whether a name is a template file, and reading a template's image or display
 * name into out parameters with a success flag.
 */
namespace MelmeNix.Application.Services {
    public interface IProjectTemplateService {
        bool SupportProjectTemplate();
        int GetProjectTemplateFilterIndex();

        int GetProjectTemplateImageFilterIndex();

        bool IsProjectTemplateFile(string projectName);

        string GetProjectTemplateExtension();

        bool ReadProjectTemplateImage(string projectTemplateName, out string imageData);

        bool ReadProjectTemplateDisplayName(string projectTemplateName, out string displayName);
        
        bool ShouldIncludeOpenedDtmUiInfo();
    }
}
