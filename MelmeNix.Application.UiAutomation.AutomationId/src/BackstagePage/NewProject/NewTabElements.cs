namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.NewProject
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage new view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class NewTabElements
    {
        /// <summary> 
        /// Create new project.
        /// The id is defined as create new project button
        /// </summary>
        public static readonly string CreateNewProject = "CreateNewProject";
        /// <summary> 
        /// Import an existing project.
        /// The id is defined as import existing project button
        /// </summary>
        public static readonly string ImportOneProject = "ImportOneProject";
    }
}
