using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// The option dialog manager as a desktop service: the GUID it registers under, the GUID of
    /// its command that opens the dialog, and the menu slot of that command.
    /// </summary>
    public class OptionDialogManagerService : IServiceInfo
    {
        /// <summary>The guid to get the option dialog manager as desktop service.</summary>
        public static readonly string GUID = "{5B0C3E61-94A2-4F7D-8C1E-2A6F0D9B7E43}";

        /// <summary>The guid of the command action that opens the option dialog.</summary>
        public static readonly string ActionGUID = "{C81D4A27-3E5F-4B90-A6D2-7F1E9C0B3A58}";

        /// <summary>The guid of the menu slot that shows the command.</summary>
        public static readonly string MenuEntrySlotGUID = "{2E9F7B14-6A0C-4D38-B5E1-8C4D2F6A9B07}";
    }
}
