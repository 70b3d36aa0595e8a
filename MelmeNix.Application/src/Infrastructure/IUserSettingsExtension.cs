namespace MelmeNix.Application.Infrastructure
{
    // This interface enables FDT Container to add extra user setting to
    // the user account settings.
    public interface IUserSettingsExtension
    {
        /// <summary>
        /// Each flag is a user setting that is stored in the user account settings.
        /// </summary>
        bool EncapsulationIsAllowAutoScrollForMonitorView { get; set; }

        bool EncapsulationIsAllowAutoScrollForErrorLogView { get; set; }

        bool EncapsulationIsShowChannelNameInDeviceSummary { get; set; }
    }
}
