/*
 * String identifiers for ribbon buttons shared outside the built-in tab classes. They cover node
 * cut, copy, paste, delete and rename, adding devices, and device catalog commands.
 */
namespace MelmeNix.Application.OEMInterfaces.Constants
{
    /// <summary>
    /// Being static, this class cannot be instantiated, unlike the non-static BuildInDeviceButtons.
    /// </summary>
    public static class CommonRibbonButtons
    {
        public const string CutSelectedNode = "CutSelectedNode";
        public const string CopySelectedNode = "CopySelectedNode";
        public const string PastSelectedNode = "PastSelectedNode";
        public const string AddDevice = "AddDevice";
        public const string DeleteSelectedNode = "DeleteSelectedNode";
        public const string Rename = "Rename";
        public const string UpdateCatalog = "UpdateCatalog";
        public const string FilterOnAllowed = "FilterOnAllowed";
        public const string ShowDtmInfo = "ShowDtmInfo";
        public const string ExportDeviceIdentInfo = "ExportDeviceIdentInfo";
    }
}
