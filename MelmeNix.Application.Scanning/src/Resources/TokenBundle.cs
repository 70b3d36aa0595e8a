using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.Scanning
{
    /// <summary>
    /// Holds the scanning resource keys; the texts are looked up through ResourceManager in the
    /// scanning resources.
    /// </summary>
    internal class TokenBundle
    {
        private static StandardResourceManager s_resourceManager;

        /// <summary>
        /// Created on first use from the scanning resource location.
        /// </summary>
        public static StandardResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                {
                    s_resourceManager = new StandardResourceManager(ResourceBundle.ScanResourceLocation);
                }
                return s_resourceManager;
            }
        }

        /// <summary>
        /// Keys of the scanning actions and the scan service.
        /// </summary>
        internal class ScanningResources
        {
            public const string ScanAction02 = "ScanAction02";
            public const string ScanAction03 = "ScanAction03";
            public const string ScanAction04 = "ScanAction04";
            public const string ScanAction05 = "ScanAction05";
            public const string ArgumentExceptionProjectNodeHasNoParents = "ArgumentExceptionProjectNodeHasNoParents";
            public const string ApplicationExceptionImplementationSupportsOnlySingleParent = "ApplicationExceptionImplementationSupportsOnlySingleParent";
            public const string ArgumentExceptionVersionOfDtmProxyNotSupported = "ArgumentExceptionVersionOfDtmProxyNotSupported";
            public const string ScanServiceSetDeviceAddressFdt2DeviceOnFdt1Parent = "ScanServiceSetDeviceAddressFdt2DeviceOnFdt1Parent";
            public const string ChangeAssignmentDeviceCaption = "ChangeAssignmentDeviceCaption";
            public const string ChangeAssignmentVersionCaption = "ChangeAssignmentVersionCaption";
            public const string ChangeAssignmentVendorCaption = "ChangeAssignmentVendorCaption";
            public const string Manufacturer = "Manufacturer";
            public const string Type = "Type";
            public const string SerialNumber = "SerialNumber";
        }

        /// <summary>
        /// Keys of the messages shown while scanned devices are added to the project.
        /// </summary>
        internal class Application
        {
            public const string DeviceTypeWithSameDeviceTypeExists = "DeviceTypeWithSameDeviceTypeExists";
            public const string DeviceTypeWithSameAdressExists = "DeviceTypeWithSameAdressExists";
            public const string AddingScannedDeviceType = "AddingScannedDeviceType";
        }
    }
}
