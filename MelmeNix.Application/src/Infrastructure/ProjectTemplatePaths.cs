/*
 * Marked obsolete; ProjectTemplateSavingData has the same two paths plus a display name.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    [Obsolete("This class will be removed in future version, please use 'ProjectTemplateSavingData' instead.")]
    public class ProjectTemplatePaths
    {
        public string ProjectTemplateFilePath { get; set; }

        public string TemplateImageFilePath { get; set; }
    }
}
