namespace Callalor.DDP.ConfigurationManagement
{
    /// <summary>
    /// enum is needed for lookup of the correct config path , since apps may
    /// write unknown internal names
    /// </summary>
    public enum FileLocations
    {
        /// <summary>
        /// The numeric values are fixed explicitly so stored or compared numbers keep their
        /// meaning.
        /// </summary>
        DDPDesktopInstallationSpecific = 0,
        DDPWindowsUserDesktopInstallationSpecific = 1,
        DDPUserDesktopInstallationSpecific = 2,
        Empty = 3
    }
}
