/*
 * Checks the ribbon plug-in's configuration against its command bindings and resource strings. The
 * test parses the JSON the plug-in returns and walks its tabs, groups and group items. It requires
 * every label token to have text, and every item name to have a non-null binding and to be unique
 * across the configuration. A service locator answering from two recording objects supplies the
 * device commands and the view-mode controller. That lets the test check that the connect and
 * download buttons bind the device commands' own instances, and that the view-mode buttons call
 * the controller in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows.Input;
using Cinch;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json.Linq;
using SensorStudio2.Interfaces.ViewMode;
using SensorStudio2.RibbonPlugin;
using Xunit;

namespace SensorStudio2.Shell.Tests
{
    /// <summary>
    /// The Standard/Expert view plug-in of the ribbon: the ribbon customizer adds each button of its
    /// configuration with the command the plug-in binds to the button's name and the labels its
    /// resources hold; a button without a binding makes the customizer drop the plug-in.
    /// </summary>
    public class RibbonPluginTests
    {
        [Fact]
        public void EveryConfiguredButtonHasItsCommandAndTexts_AndTheViewModeButtonsSwitchTheMode()
        {
            var deviceCommands = new FakeDeviceCommands();
            var viewModeController = new RecordingViewModeController();
            // The locator is global state and is set before the plug-in is created and its
            // bindings are read; test parallelization is disabled for this assembly.
            ServiceLocator.SetLocatorProvider(() => new FakeServiceLocator(deviceCommands, viewModeController));
            var plugin = new StandardViewRibbonPlugin(null, null, deviceCommands, null, null);
            // The PluginResource strings of the plug-in assembly, which the LabelResToken values
            // name.
            var resources = new ResourceManager("SensorStudio2.RibbonPlugin.Resources.PluginResource", typeof(StandardViewRibbonPlugin).Assembly);

            var bindings = plugin.GetCommandBindings();
            var configuration = JObject.Parse(plugin.GetRibbonConfig());

            var buttons = new List<string>();
            // Each level is cast to JObject. A configuration missing Tabs, Groups or GroupItems
            // throws instead of failing an assertion.
            foreach (JObject tab in configuration["Tabs"])
            {
                AssertText(resources, tab);
                foreach (JObject group in tab["Groups"])
                {
                    AssertText(resources, group);
                    foreach (JObject item in group["GroupItems"])
                    {
                        AssertText(resources, item);
                        var name = (string)item["Name"];
                        // A name bound to null counts as missing.
                        Assert.True(bindings.ContainsKey(name) && bindings[name] != null, "no command for " + name);
                        buttons.Add(name);
                    }
                }
            }

            // Names must be unique across all tabs and groups, because bindings are looked up by
            // name alone.
            Assert.Equal(buttons.Count, buttons.Distinct().Count());
            // Assert.Same, not Equal: the binding must be the device commands' own instance.
            Assert.Same(deviceCommands.GoOnline, bindings[Constants.ConnectButton]);
            Assert.Same(deviceCommands.StoreToDevice, bindings[Constants.DownloadButton]);

            // Expert first, then Standard; the recorder keeps the calls in order.
            bindings[Constants.SwitchToExpertViewButton].Execute(null);
            bindings[Constants.SwitchToStandardViewButton].Execute(null);
            Assert.Equal(new List<ViewModes> { ViewModes.Expert, ViewModes.Standard }, viewModeController.Switches);
        }

        private static void AssertText(ResourceManager resources, JObject element)
        {
            // An element without LabelResToken is not checked.
            var token = (string)element["LabelResToken"];
            if (token != null)
            {
                // GetString answers null for a token missing from the resources, which fails here.
                Assert.False(string.IsNullOrEmpty(resources.GetString(token)), "no text for " + token);
            }
        }

        /// <summary>
        /// Answers every lookup from the given objects by type and ignores keys. A single lookup
        /// takes the first assignable object and throws when none is assignable.
        /// </summary>
        private sealed class FakeServiceLocator : ServiceLocatorImplBase
        {
            private readonly object[] _services;

            public FakeServiceLocator(params object[] services)
            {
                _services = services;
            }

            protected override object DoGetInstance(Type serviceType, string key)
            {
                return _services.First(serviceType.IsInstanceOfType);
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return _services.Where(serviceType.IsInstanceOfType);
            }
        }

        /// <summary>
        /// Records every mode it is set to, in call order.
        /// </summary>
        private sealed class RecordingViewModeController : IViewModeController
        {
            public List<ViewModes> Switches { get; } = new List<ViewModes>();

            public ViewModes CurrentMode
            {
                // The last recorded mode, or the enum's default when nothing has been recorded
                // yet.
                get { return Switches.LastOrDefault(); }
            }

            public void Initialize(ViewModes viewMode)
            {
                Switches.Add(viewMode);
            }

            public void SwitchToStandardMode()
            {
                Switches.Add(ViewModes.Standard);
            }

            public void SwitchToExpertMode()
            {
                Switches.Add(ViewModes.Expert);
            }
        }

        /// <summary>
        /// Device commands, each one a distinct command that does nothing.
        /// </summary>
        private sealed class FakeDeviceCommands : IDeviceCommands
        {
            /// <summary>
            /// Starts with an empty delegate, so raising the event never meets null.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = delegate { };

            /// <summary>
            /// Each property has its own instance, so Assert.Same can tell the commands apart.
            /// </summary>
            public ICommand AddDevice { get; } = new DelegateCommand(() => { });
            public ICommand RemoveDevice { get; } = new DelegateCommand(() => { });
            public DelegateCommand<object> RenameDevice { get; } = new DelegateCommand<object>(_ => { });
            public SimpleCommand<object, object> AddDeviceWithGui { get; } = new SimpleCommand<object, object>(_ => { });
            public ICommand OpenDeviceDefaultGui { get; } = new DelegateCommand(() => { });
            public ICommand Configuration { get; } = new DelegateCommand(() => { });
            public ICommand UpdateCatalogue { get; } = new DelegateCommand(() => { });
            public ICommand GoOnline { get; } = new DelegateCommand(() => { });
            public ICommand GoOffline { get; } = new DelegateCommand(() => { });
            public ICommand LoadFromDevice { get; } = new DelegateCommand(() => { });
            public ICommand StoreToDevice { get; } = new DelegateCommand(() => { });
            public ICommand Parameterize { get; } = new DelegateCommand(() => { });
            public ICommand ParameterizeOnline { get; } = new DelegateCommand(() => { });
            public ICommand OnlineCompare { get; } = new DelegateCommand(() => { });
            public ICommand OfflineCompare { get; } = new DelegateCommand(() => { });
            public ICommand Observe { get; } = new DelegateCommand(() => { });
            public ICommand Diagnosis { get; } = new DelegateCommand(() => { });
            public ICommand ScanAndSelect { get; } = new DelegateCommand(() => { });
            public ICommand ScanAndCreate { get; } = new DelegateCommand(() => { });
            public ICommand ImportFromFile { get; } = new DelegateCommand(() => { });
            public ICommand ExportDtmToXml { get; } = new DelegateCommand(() => { });
            public ICommand ExportProjectToXml { get; } = new DelegateCommand(() => { });
            public ICommand CreatePdfReport { get; } = new DelegateCommand(() => { });
            public ICommand CreateProjectPdfReport { get; } = new DelegateCommand(() => { });
            public ICommand ExportToHtml { get; } = new DelegateCommand(() => { });
            public ICommand ExportEverythingToHtml { get; } = new DelegateCommand(() => { });
            public ICommand ChannelFunctions { get; } = new DelegateCommand(() => { });
            public ICommand GetDtmInfo { get; } = new DelegateCommand(() => { });
            public ICommand ReplaceDtm { get; } = new DelegateCommand(() => { });
            public ICommand GetDtmInfoForCatalogue { get; } = new DelegateCommand(() => { });
            public ICommand Cut { get; } = new DelegateCommand(() => { });
            public ICommand Copy { get; } = new DelegateCommand(() => { });
            public ICommand Paste { get; } = new DelegateCommand(() => { });
            public ICommand SortChildren { get; } = new DelegateCommand(() => { });
            public ICommand ExpandAll { get; } = new DelegateCommand(() => { });
            public ICommand CollapseAll { get; } = new DelegateCommand(() => { });
            public ICommand ExportDeviceIdentInfo { get; set; } = new DelegateCommand(() => { });
        }
    }
}
