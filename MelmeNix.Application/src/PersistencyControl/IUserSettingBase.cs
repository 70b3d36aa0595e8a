/*
 * Base of the layout, logging, PDF report and user settings: save, reload, upgrade and update.
 */
namespace MelmeNix.Application.PersistencyControl
{
    public interface IUserSettingBase
    {
        void UpdateSettings();

        bool IsUpgradeFromPreviousSetting { get; set; }
        
        void Upgrade();

        void Save();

        void Reload();
    }
}
