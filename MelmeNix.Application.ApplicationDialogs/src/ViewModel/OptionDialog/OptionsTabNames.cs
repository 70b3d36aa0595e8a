/*
 * String identifiers for the option dialog tabs; each tab view model passes one to its base
 * constructor, as FDT3Options and Logging show.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    internal class OptionsTabNames
    {
        public const string General = "General";
        public const string Logging = "Logging";
        public const string AuditTrail = "AuditTrail";
        public const string PDFReport = "PDFReport";
        public const string FDT2Options = "FDT2Options";
        public const string FDT3Options = "FDT3Options";
        public const string UserAccount = "UserAccount";
    }
}
