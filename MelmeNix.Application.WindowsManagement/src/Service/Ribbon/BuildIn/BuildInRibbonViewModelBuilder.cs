/*
 * Assembles the built-in ribbon. Build creates an empty RibbonControlViewModel, builds the edit
 * group and the device catalogue group once, then adds a device tab, a topology tab and a view tab
 * to its Tabs collection in that order. Each group and tab comes from a short-lived builder object
 * created inside a private helper, and each builder is given only the injected services it needs.
 * The two groups are built before any tab because the same two group instances are handed to both
 * the device and the topology tab builders; the view tab is built without them.
 */
using System.ComponentModel.Composition;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;
using MelmeNix.Application.WindowsManagement.Service.Ribbon;

namespace MelmeNix.Application.WindowsManagement.Service.Ribbon.BuildIn
{
    /// <summary>
    /// MEF registers the class under the interface, so anything importing
    /// IBuildInRibbonViewModelBuilder receives this class, with its constructor arguments supplied
    /// by the container.
    /// </summary>
    [Export(typeof(IBuildInRibbonViewModelBuilder))]
    public class BuildInRibbonViewModelBuilder : IBuildInRibbonViewModelBuilder
    {
        private readonly IDeviceCommands                _deviceCommands;
        private readonly IWindowsManagerService          _windowsManagerService;  
        private readonly IEditOperationCommands         _editOperationCommands;
        private readonly ILayoutCommands                _layoutCommands;  
        private readonly IDeviceCatalogueFilter         _deviceCatalogueFilter;  
        private readonly IProjectService                _projectService;
        private readonly ILocalizeService               _localizeService;
        private readonly IDeviceRibbonMenuBuilder       _deviceRibbonMenuBuilder;
        private readonly IMarshal                       _marshal;

        /// <summary>
        /// MEF calls this constructor with all nine services. They are stored without checks and
        /// only read later, when Build's helpers create the per-group and per-tab builders.
        /// </summary>
        [ImportingConstructor]
        public BuildInRibbonViewModelBuilder(IDeviceCommands deviceCommands, 
                                             IWindowsManagerService windowsManagerService, 
                                             IEditOperationCommands editOperationCommands, 
                                             ILayoutCommands layoutCommands, 
                                             IDeviceCatalogueFilter deviceCatalogueFilter,
                                             IProjectService projectService,
                                             ILocalizeService localizeService,
                                             IDeviceRibbonMenuBuilder deviceRibbonMenuBuilder,
                                             IMarshal marshal)       
        { 
            _deviceCommands = deviceCommands;
            _windowsManagerService = windowsManagerService;  
            _editOperationCommands = editOperationCommands;
            _layoutCommands = layoutCommands;  
            _deviceCatalogueFilter = deviceCatalogueFilter;  
            _projectService = projectService;
            _localizeService = localizeService;
            _deviceRibbonMenuBuilder = deviceRibbonMenuBuilder;
            _marshal = marshal;
        }

        /// <summary>
        /// Every call starts from a new RibbonControlViewModel and new builder objects. Nothing
        /// from earlier calls is kept in fields.
        /// </summary>
        public RibbonControlViewModel Build()
        {
            RibbonControlViewModel result = new RibbonControlViewModel();

            // The groups are built first so that the device and topology tab builders below can
            // both receive these same two objects.
            RibbonGroupViewModel builderEditGroup = BuildEditGroup();
            RibbonGroupViewModel builderDeviceCatalogGroup = BuildUpdateCatalogGroup();
            RibbonTabViewModel deviceTabViewModel = BuildDeviceTab(builderEditGroup, builderDeviceCatalogGroup);
            result.Tabs.Add(deviceTabViewModel);
            RibbonTabViewModel topologyTabViewModel = BuildTopologyTab(builderEditGroup, builderDeviceCatalogGroup);
            result.Tabs.Add(topologyTabViewModel);
            RibbonTabViewModel viewTabViewModel = BuildViewTab();
            result.Tabs.Add(viewTabViewModel);

            return result;
        }

        /// <summary>
        /// Combines the edit operation commands, the device commands and localisation. A new
        /// EditGroupViewModelBuilder is created on each call.
        /// </summary>
        private RibbonGroupViewModel BuildEditGroup()
        {
            EditGroupViewModelBuilder builder = 
                new EditGroupViewModelBuilder(_editOperationCommands, _deviceCommands, _localizeService);
            return builder.Build();
        }

        /// <summary>
        /// Despite the "Update" in its name, this builds the device catalogue group from the
        /// catalogue filter, the device commands and the localisation service.
        /// </summary>
        private RibbonGroupViewModel BuildUpdateCatalogGroup()
        {
            DeviceCatalogGroupViewModelBuilder builder = 
                new DeviceCatalogGroupViewModelBuilder(_deviceCatalogueFilter, _deviceCommands, _localizeService);
            return builder.Build();
        }

        /// <summary>
        /// Only the device tab builder receives the device ribbon menu builder. Both prebuilt
        /// groups are forwarded unchanged to BuildTab.
        /// </summary>
        private RibbonTabViewModel BuildDeviceTab(RibbonGroupViewModel editGroupViewModel, RibbonGroupViewModel deviceCatalogGroupViewModel)
        {
            DeviceTabViewModelBuilder builder = 
                new DeviceTabViewModelBuilder(_deviceCommands, _localizeService, _deviceRibbonMenuBuilder);
            return builder.BuildTab(editGroupViewModel, deviceCatalogGroupViewModel);
        }

        /// <summary>
        /// Needs the project service as well as the device commands and localisation. The groups
        /// are forwarded exactly as for the device tab.
        /// </summary>
        private RibbonTabViewModel BuildTopologyTab(RibbonGroupViewModel editGroupViewModel, RibbonGroupViewModel deviceCatalogGroupViewModel)
        {
            TopologyTabViewModelBuilder builder = 
                new TopologyTabViewModelBuilder(_deviceCommands, _projectService, _localizeService);
            return builder.BuildTab(editGroupViewModel, deviceCatalogGroupViewModel);
        }

        /// <summary>
        /// This is the only tab built from the window manager, the layout commands and the marshal,
        /// and the only one that takes no prebuilt groups.
        /// </summary>
        private RibbonTabViewModel BuildViewTab()
        {
            ViewTabViewModelBuilder builder = new ViewTabViewModelBuilder(_windowsManagerService, _layoutCommands, _localizeService, _marshal);
            return builder.BuildTab();
        }
    }
}
