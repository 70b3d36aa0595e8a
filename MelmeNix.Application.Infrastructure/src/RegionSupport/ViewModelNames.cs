/*
 * String constants naming view models, grouped into backstage items and the rest. The strings do
 * not follow one pattern from the member names, so each must be looked up rather than derived.
 */
namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    /// <summary>
    /// Container class for storing ViewModel names used throughout the project
    /// </summary>
    public static class ViewModelNames
    {
        #region Backstage items

        /// <summary>
        /// Backstage values end in Model, not ViewModel: BackstageAbout gives
        /// "BackstageAboutModel".
        /// </summary>
        public const string BackstageAbout = "BackstageAboutModel";

        public const string BackstageExport = "BackstageExportModel";

        public const string BackstageInfo = "BackstageInfoModel";

        public const string BackstageNew = "BackstageNewModel";

        public const string BackstageOpen = "BackstageOpenModel";

        public const string BackstageOptions = "BackstageOptionsModel";

        public const string BackstageSaveAs = "BackstageSaveAsModel";

        #endregion
        /// <summary>
        /// Network's value inserts Region: "NetworkRegionViewModel".
        /// </summary>
        public const string Network = "NetworkRegionViewModel";

        public const string DeviceCatalogue = "DeviceCatalogueViewModel";

        /// <summary>
        /// The value drops the Monitor in the member name, giving "LogViewModel".
        /// </summary>
        public const string MonitorLog = "LogViewModel";

        public const string ErrorLog = "ErrorLogViewModel";

        public const string GeneralOptionViewModel = "GeneralOptionViewModel";

        /// <summary>
        /// The value keeps only the OptionTab part of the member name.
        /// </summary>
        public const string OptionDialogOptionTab = "OptionTabViewModel";

        public const string GeneralInfo = "GeneralInfoViewModel";
        /// <summary>
        /// Start page projects template view
        /// </summary>
        public const string StartPageTemplatesViewModel = "StartPageTemplatesViewModel";
        /// <summary>
        /// Backstage projects template view
        /// </summary>
        public const string BackstageTemplatesViewModel = "BackstageTemplatesViewModel";
    }
}
