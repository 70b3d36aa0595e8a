namespace MelmeNix.Application.UiAutomation.AutomationId.BackstagePage.Info
{
    /// <summary>
    /// Defines the <see cref="string"/> Automation IDs for the
    /// elements in the mmFCA Shell Backstage Information view.
    /// </summary>
    /// Thread Safety: This class is safe for multithreading.

    public static class InfoTabElements
    {
        /// <summary> 
        /// The id is defined as project name
        /// 
        /// </summary>
        public static readonly string ProjectName = "ProjectName";

        /// <summary> 
        /// The id is defined as project folder
        /// 
        /// </summary>
        public static readonly string ProjectFolder = "ProjectFolder";

        /// <summary> 
        /// The id is defined as project size
        /// 
        /// </summary>
        public static readonly string ProjectSize = "ProjectSize";

        /// <summary> 
        /// The id is defined as project devices
        /// 
        /// </summary>
        public static readonly string ProjectDevices = "ProjectDevices";

        /// <summary> 
        /// The id is defined as project last modified
        /// 
        /// </summary>
        public static readonly string ProjectLastModified = "ProjectLastModified";

        /// <summary> 
        /// The id is defined as project created
        /// 
        /// </summary>
        public static readonly string ProjectCreated = "ProjectCreated";
    }
}
