using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// The GUIDs of the option dialog service: the service itself, the command that opens the
    /// dialog and the menu slot where that command is shown.
    /// </summary>
    public class OptionDialogManagerService : IServiceInfo
    {
        /// <summary>The GUID to query the <see cref="IOptionDialogManager"/> service by.</summary>
        public static readonly string GUID = "{5C8E0B7A-2F4D-4A1B-9E63-7D18A4C2F5B0}";

        /// <summary>The GUID of the command that opens the option dialog.</summary>
        public static readonly string ActionGUID = "{B3A41F6E-8C27-4D95-A0E2-61F9C7D84A13}";

        /// <summary>The GUID of the menu slot that shows the command.</summary>
        public static readonly string MenuEntrySlotGUID = "{E7D2C95A-4B18-4F63-8A0D-3C6E1B92F7A4}";
    }
}
