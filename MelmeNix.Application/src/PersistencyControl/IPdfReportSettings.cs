/*
 * PDF report layout: six header and footer texts, left, center and right, and six switches that
 * choose what the report prints.
 */
namespace MelmeNix.Application.PersistencyControl
{
    public interface IPdfReportSettings : IUserSettingBase
    {
        /// <summary>
        /// These are plain strings; nothing here limits them to the HeaderAndFooterOption keys.
        /// </summary>
        string HeaderLeft { get; set; }
        string HeaderCenter { get; set; }
        string HeaderRight { get; set; }
        string FooterLeft { get; set; }
        string FooterCenter { get; set; }
        string FooterRight { get; set; }
        bool PrintApplicationLogo { get; set; }
        bool PrintCompanyLogo { get; set; }
        bool PrintDeviceDescription { get; set; }
        bool PrintDtmInfo { get; set; }
        bool PrintNotes { get; set; }
        bool PrintDeviceSettings { get; set; }
    }
}
