/*
 * Key strings for the header and footer choices: empty, application, company, page number, date
 * and time, project and device name.
 */
namespace MelmeNix.Application.Model
{
    public static class HeaderAndFooterOption
    {
        /// <summary>
        /// Const keys are compiled into their callers, so a changed key needs those callers
        /// rebuilt.
        /// </summary>
        public const string OptionEmpty = "OptionDialog_Text_OptionEmptyKey";
        public const string OptionApplicationName = "OptionDialog_Text_OptionApplicationNameKey";
        public const string OptionCompanyName = "OptionDialog_Text_OptionCompanyNameKey";
        public const string OptionPageNumber = "OptionDialog_Text_OptionPageNumberKey";
        public const string OptionDatetime = "OptionDialog_Text_OptionDatetimeKey";
        public const string OptionProjectName = "OptionDialog_Text_OptionProjectNameKey";
        public const string OptionDeviceName = "OptionDialog_Text_OptionDeviceNameKey";
    }
}
