namespace MelmeNix.Application.UiAutomation.AutomationId.ProjectTemplate
{
    /// <summary>   Defines the <typeparamref name="string"/> Automation IDs for the
    ///             mmFCA project templates.
    ///             </summary>
    ///             Thread Safety: This class is safe for multithreading.
    public static class ProjectTemplateElements
    {
        /// <summary>
        /// Identifies the control that browses for a project template instead of picking a listed
        /// one.
        /// </summary>
        public static readonly string BrowseProjectTemplate = "BrowseProjectTemplate";
        /// <summary>
        /// Prefix only, not a full id. A template's id is formed by appending its own name to this
        /// string.
        /// </summary>
        public static readonly string ProjectTemplatePrefix = "ProjectTemplate_";
    }
}
