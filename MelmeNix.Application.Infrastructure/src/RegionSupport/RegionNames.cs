/*
 * String constants naming Prism regions, grouped into general, backstage and project template
 * sets. Being public const, their values are compiled into every assembly that reads them, so a
 * changed value reaches other assemblies only after they are rebuilt.
 */
namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    /// <summary>
    /// Container class for storing region names used throughout the project
    /// </summary>
    public static class RegionNames
    {
        /// <summary>
        /// Postfix attached to region names
        /// </summary>
        public const string RegionPostfix = "Region";

        
        #region Prism Regions

        /// <summary>
        /// Each literal here is spelled out in full rather than built from RegionPostfix, so
        /// changing the postfix changes none of these values. Most still end with it, e.g.
        /// Workspace gives "WorkspaceRegion".
        /// </summary>
        public const string Workspace = "WorkspaceRegion";

        public const string DockWindows = "DockWindowsRegion";

        public const string ProjectTemplates = "ProjectTemplatesRegion";
        
        public const string RecentProjects = "RecentProjectsRegion";

        public const string OptionMain = "OptionMainRegion";

        public const string Network = "NetworkRegion";

        public const string DeviceCatalogue = "DeviceCatalogueRegion";

        public const string Monitor = "MonitorRegion";

        public const string ErrorLog = "ErrorLogRegion";

        #region Backstage Regions

        public const string BackstageInfo = "BackstageInfoRegion";

        public const string BackstageNew = "BackstageNewRegion";
        
        public const string BackstageOpen = "BackstageOpenRegion";

        public const string BackstageSaveAs = "BackstageSaveAsRegion";

        public const string BackstageExport = "BackstageExportRegion";

        public const string BackstageAbout = "BackstageAboutRegion";

        #endregion


        public const string BackstageOptions = "BackstageOptionsRegion";

        public const string GeneralInfo = "GeneralInfoRegion";

        #region ProjectTemplates
        /// <summary>
        /// These two values end in View rather than RegionPostfix, unlike the other region names.
        /// </summary>
        public const string StartPageProjectTemplatesView = "StartPageProjectTemplatesView";
        
        public const string BackstageProjectTemplatesView = "BackstageProjectTemplatesView";

        #endregion ProjectTemplates

        #endregion Prism Regions
    }
}
