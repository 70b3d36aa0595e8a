using System.ComponentModel.Composition;
using System.Configuration;
using MelmeNix.Application.lorveZa.Integration.Interface;

namespace MelmeNix.lorveZa.Integration
{
    /// <summary>
    /// The store's address and the account, kept in the user's settings; the lorveZa option page
    /// edits them and the store service reads them when it connects.
    /// </summary>
    [Export(typeof(ILorveZaSettings))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LorveZaSettings : ApplicationSettingsBase, ILorveZaSettings
    {
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Url
        {
            get { return (string)this["Url"]; }
            set { this["Url"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string User
        {
            get { return (string)this["User"]; }
            set { this["User"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
    }
}
