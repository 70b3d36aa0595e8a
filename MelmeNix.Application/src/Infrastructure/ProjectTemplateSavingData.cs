/*
 * Holds a template file path, its image path and its display name.
 */
namespace MelmeNix.Application.Infrastructure
{
    public class ProjectTemplateSavingData
    {
        public string ProjectTemplateFilePath { get; set; }

        public string TemplateImageFilePath { get; set; }

        public string TemplateDisplayName { get; set; }
    }
}
