/*
 * Stores the PDF report's six header and footer texts and six print switches as user-scoped
 * settings. Each property reads and writes the base indexer under its own name, so the key string
 * and the property name must stay equal. Every Print switch reads true until the user changes it,
 * because its default string is "True". One shared instance is built by the static initialiser,
 * passed through Synchronized, and reached through Default.
 */
using System.Configuration;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// What the PDF report prints in its header, footer and sections, kept in the user.config. The
    /// bootstrapper hands Default to the composition as IPdfReportSettings.
    /// </summary>
    public sealed class PdfReportSettings : UserSettingBase, IPdfReportSettings
    {
        /// <summary>
        /// Created once, when the type is first touched. Casting back from Synchronized keeps
        /// Default typed as this class, so callers reach the typed properties without casting.
        /// </summary>
        private static readonly PdfReportSettings DefaultInstance = (PdfReportSettings)Synchronized(new PdfReportSettings());

        public static PdfReportSettings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HeaderLeft
        {
            // Header and footer texts are stored as given. This class neither trims nor validates
            // them, and the string cast passes a null back as null without error.
            get { return (string)this["HeaderLeft"]; }
            set { this["HeaderLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HeaderCenter
        {
            get { return (string)this["HeaderCenter"]; }
            set { this["HeaderCenter"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string HeaderRight
        {
            get { return (string)this["HeaderRight"]; }
            set { this["HeaderRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FooterLeft
        {
            get { return (string)this["FooterLeft"]; }
            set { this["FooterLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FooterCenter
        {
            get { return (string)this["FooterCenter"]; }
            set { this["FooterCenter"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FooterRight
        {
            get { return (string)this["FooterRight"]; }
            set { this["FooterRight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintApplicationLogo
        {
            // The default string "True" is converted to the bool true when nothing is stored. The
            // unboxing cast throws InvalidCastException if anything other than a bool sits under
            // this key.
            get { return (bool)this["PrintApplicationLogo"]; }
            set { this["PrintApplicationLogo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintCompanyLogo
        {
            get { return (bool)this["PrintCompanyLogo"]; }
            set { this["PrintCompanyLogo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintDeviceDescription
        {
            get { return (bool)this["PrintDeviceDescription"]; }
            set { this["PrintDeviceDescription"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintDtmInfo
        {
            get { return (bool)this["PrintDtmInfo"]; }
            set { this["PrintDtmInfo"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintNotes
        {
            get { return (bool)this["PrintNotes"]; }
            set { this["PrintNotes"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool PrintDeviceSettings
        {
            get { return (bool)this["PrintDeviceSettings"]; }
            set { this["PrintDeviceSettings"] = value; }
        }
    }
}
