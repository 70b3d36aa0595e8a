/*
 * Supplies a ribbon plugin, exported through MEF as IRibbonPlugin, that gives the host three
 * things: the ribbon layout as JSON text read from an embedded resource, a map from button keys to
 * commands, and localized strings for resource tokens. The command map is built on the first
 * GetCommandBindings call and reused afterward. Six entries forward to device commands taken from
 * the service locator, and two wrap view-mode switches that resolve an IViewModeController each
 * time they run. Localization adds a fixed resource path in front of each token before asking the
 * localize service.
 */
using Cinch;
using CommonServiceLocator;
using SensorStudio2.Interfaces.ViewMode;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;

namespace SensorStudio2.RibbonPlugin
{
    [Export(typeof(IRibbonPlugin))]
    public class StandardViewRibbonPlugin : IRibbonPlugin
    {
        private Dictionary<string, ICommand> _commandBindings;

        private readonly IDeviceCommands _deviceCommands;
        private readonly ILocalizeService _localizeService;
        private const string ResourceKeyPrefix = "Sensor Studio 2.RibbonPlugin:Resources.PluginResource:";

        /// <summary>
        /// MEF calls this constructor with the exported services. Only the device commands and the
        /// localize service are kept, and Name is fixed to the standard-view plugin key.
        /// </summary>
        [ImportingConstructor]
        public StandardViewRibbonPlugin(IMessageBoxService messageBoxService,
                                  IProjectService projectService,
                                  IDeviceCommands deviceCommands,
                                  ILocalizeService localizeService,
                                  ILoggingService  loggingService
                                 )
        {
            _deviceCommands = deviceCommands;
            _localizeService = localizeService;
            Name = Constants.StandardViewPlugin;
        }
        public string Name { get; }

        public string GetRibbonConfig()
        {
            return GetRibbonConfigFromResource();
        }

        public Dictionary<string, ICommand> GetCommandBindings()
        {
            // The first call builds the map and later calls return the same instance, so the map
            // is filled once. Dictionary.Add throws on a duplicate key, so the eight button keys
            // must stay distinct.
            if (_commandBindings == null)
            {
                _commandBindings = new Dictionary<string, ICommand>();

                // ---- Device level
                IDeviceCommands deviceCommands = ServiceLocator.Current.GetInstance<IDeviceCommands>();

                // Connect button
                ICommand deviceConnect = deviceCommands.GoOnline;
                _commandBindings.Add(Constants.ConnectButton, deviceConnect);

                // Disconnect button 
                ICommand deviceDisconnect = deviceCommands.GoOffline;
                _commandBindings.Add(Constants.DisconnectButton, deviceDisconnect);

                // Upload
                ICommand upload = deviceCommands.LoadFromDevice;
                _commandBindings.Add(Constants.UploadButton, upload);

                // Download
                ICommand download = deviceCommands.StoreToDevice;
                _commandBindings.Add(Constants.DownloadButton, download);

                // General node info
                ICommand generalNodeInfo = deviceCommands.GetDtmInfo;
                _commandBindings.Add(Constants.GeneralNodeInfoButton, generalNodeInfo);

                // Device type info
                ICommand deviceTypeInfo = deviceCommands.GetDtmInfoForCatalogue;
                _commandBindings.Add(Constants.DeviceTypeInfoButton, deviceTypeInfo);

                // ---- ViewMode switch
                // switch Standard View
                ICommand switchToStandardViewCommand = new SimpleCommand<object, object>(CanSwitchToStandardView, SwitchToStandardView);
                _commandBindings.Add(Constants.SwitchToStandardViewButton, switchToStandardViewCommand);


                // switch expert view
                ICommand switchToExpertViewCommand = new SimpleCommand<object, object>(CanSwitchToExpertView, SwitchToExpertView);
                _commandBindings.Add(Constants.SwitchToExpertViewButton, switchToExpertViewCommand);
                
            }
            return _commandBindings;
        }

        private void SwitchToStandardView(object obj)
        {
            // The controller is resolved on every click rather than cached, and the
            // null-conditional call does nothing when the locator yields null.
            var viewModeController = ServiceLocator.Current.GetInstance<IViewModeController>();
            viewModeController?.SwitchToStandardMode();
        }

        private bool CanSwitchToStandardView(object arg)
        {
            return true;
        }
        
        private void SwitchToExpertView(object obj)
        {
            var viewModeController = ServiceLocator.Current.GetInstance<IViewModeController>();
            viewModeController?.SwitchToExpertMode();
        }

        private bool CanSwitchToExpertView(object arg)
        {
            return true;
        }

        public string GetLocalizedString(string resourceToken)
        {
            // Null, empty or whitespace-only tokens return an empty string without calling the
            // localize service.
            if (string.IsNullOrWhiteSpace(resourceToken))
            {
                return string.Empty;
            }

            // For example, the token "Connect" becomes "Sensor Studio
            // 2.RibbonPlugin:Resources.PluginResource:Connect", which is the full key passed to
            // the localize service.
            var resourceFullKey = BuildResourceFullKey(resourceToken);

            return _localizeService.GetLocalizedStringByFullKey(resourceFullKey);
        }

        private string GetRibbonConfigFromResource()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Manifest resource names are the default namespace plus the folder path and file name
            // joined by dots, so moving or renaming RibbonConfig.json changes this name.
            string resourceName = "SensorStudio2.RibbonPlugin.RibbonConfig.json";

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Returns the whole file as unparsed JSON text, and both using blocks dispose
                    // the reader and the stream once reading ends.
                    return reader.ReadToEnd();
                }
            }
        }

        private string BuildResourceFullKey(string resourceToken)
        {
            return $"{ResourceKeyPrefix}{resourceToken}";
        }
    }
}
