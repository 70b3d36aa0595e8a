using System.Configuration;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Bootstrapper.Settings
{
    /// <summary>
    /// The steps every settings group of the user.config shares: after an installation of a new
    /// version the values of the previous version are taken over once.
    /// </summary>
    public abstract class UserSettingBase : ApplicationSettingsBase, IUserSettingBase
    {
        /// <summary>
        /// True until the values of a previous version have been taken over; a fresh user.config
        /// of a new version starts with true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsUpgradeFromPreviousSetting
        {
            get { return (bool)this["IsUpgradeFromPreviousSetting"]; }
            set { this["IsUpgradeFromPreviousSetting"] = value; }
        }

        /// <summary>
        /// Takes over the values of the previous version once and saves them.
        /// </summary>
        public void UpdateSettings()
        {
            if (!this.IsUpgradeFromPreviousSetting)
            {
                return;
            }

            this.Upgrade();
            this.IsUpgradeFromPreviousSetting = false;
            this.Save();
        }
    }
}
