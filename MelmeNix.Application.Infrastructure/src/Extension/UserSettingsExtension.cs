/*
 * Wraps the injected user settings in a single shared MEF export that raises property change
 * notifications. Each Encapsulation property reads and writes straight through to the matching
 * setting on IUserSettings. Its setter then raises PropertyChanged with a cached args object, so
 * bound views refresh. No copy of the values is kept here, so the settings object is the only
 * place they are stored.
 */
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Extension
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using PersistencyControl;

    /// <summary>
    /// Shared creation gives every importer in the container the same instance, so a change made
    /// through one binding is reported to all of them.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IUserSettingsExtension))]
    public class UserSettingsExtension : NotifyPropertyChangedBase, IUserSettingsExtension
    {
        [ImportingConstructor]
        public UserSettingsExtension(IUserSettings userSettings)
        {
            _userSettings = userSettings;
        }

        private readonly IUserSettings _userSettings;
        public bool EncapsulationIsAllowAutoScrollForMonitorView
        {
            get { return _userSettings.IsAllowAutoScrollForMonitorView; }
            set
            {
                _userSettings.IsAllowAutoScrollForMonitorView = value;
                // The notification is raised on every set, even when the new value equals the old
                // one.
                this.NotifyPropertyChanged(_encapsulationIsAllowAutoScrollForMonitorView);
            }
        }
        /// <summary>
        /// The args are built once from a lambda, which ties the property name to the property
        /// itself and avoids creating new args on each change.
        /// </summary>
        private static readonly PropertyChangedEventArgs _encapsulationIsAllowAutoScrollForMonitorView = Cinch.ObservableHelper.CreateArgs<UserSettingsExtension>(args => args.EncapsulationIsAllowAutoScrollForMonitorView);

        public bool EncapsulationIsAllowAutoScrollForErrorLogView
        {
            get { return _userSettings.IsAllowAutoScrollForErrorLogView; }
            set
            {
                _userSettings.IsAllowAutoScrollForErrorLogView = value;
                this.NotifyPropertyChanged(_encapsulationIsAllowAutoScrollForErrorLogView);
            }
        }
        private static readonly PropertyChangedEventArgs _encapsulationIsAllowAutoScrollForErrorLogView = Cinch.ObservableHelper.CreateArgs<UserSettingsExtension>(args => args.EncapsulationIsAllowAutoScrollForErrorLogView);

        public bool EncapsulationIsShowChannelNameInDeviceSummary {
            get { return _userSettings.IsShowChannelNameInDeviceSummary; }
            set
            {
                _userSettings.IsShowChannelNameInDeviceSummary = value;
                this.NotifyPropertyChanged(_encapsulationIsShowChannelNameInDeviceSummary);
            }
        }

        private static readonly PropertyChangedEventArgs _encapsulationIsShowChannelNameInDeviceSummary = Cinch.ObservableHelper.CreateArgs<UserSettingsExtension>(args => args.EncapsulationIsShowChannelNameInDeviceSummary);
    }
}
