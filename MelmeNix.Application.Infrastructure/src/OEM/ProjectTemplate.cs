/*
 * Lists the string keys for project templates: file extension, support flag, two filter indexes, a
 * default icon URI and the templates location. Each value equals its name.
 */
namespace MelmeNix.Application.Infrastructure.OEM
{
    public static class ProjectTemplate
    {
        public const string ProjectTemplateFileExtension = "ProjectTemplateFileExtension";
        public const string SupportProjectTemplate = "SupportProjectTemplate";
        public const string ProjectTemplateFilterIndex = "ProjectTemplateFilterIndex";
        public const string ProjectTemplateImageFilterIndex = "ProjectTemplateImageFilterIndex";
        public const string DefaultProjectTemplateIconUri = "DefaultProjectTemplateIconUri";
        public const string ProjectTemplatesLocation = "ProjectTemplatesLocation";
    }
}
