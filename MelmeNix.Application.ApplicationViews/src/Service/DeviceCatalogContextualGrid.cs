using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Contextual grid for the device catalog module.
    /// </summary>
    [Export("DeviceCatalogContextualGrid", typeof(IContextualGrid))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceCatalogContextualGrid : ContextualGridBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogContextualGrid"/> class.
        /// </summary>
        /// <param name="gridControlProvider">The grid control provider.</param>
        /// <param name="localizeService">The localize service.</param>
        [ImportingConstructor]
        public DeviceCatalogContextualGrid(IGridControlProvider gridControlProvider, ILocalizeService localizeService) : base(gridControlProvider)
        {
            // Ties this grid to the device catalogue tool window, so its contextual ribbon
            // commands act only while that window is the host.
            this.HostWindowType = ToolWindowType.DeviceCatalog;
            this.Label = localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Ribbon_ContextualHeader_DeviceCatalogue");
            this.SupportGroups = true;
            this.SupportSearchPanel = true;
            this.CanShowAutoFilterRow = true;
        }

        /// <summary>
        /// Initialize the gridcontrol to use for context commands.
        /// </summary>
        protected override void InitializeGridControl()
        {
            // The concrete grid control is taken from the shared provider here rather than in the
            // constructor, because the base class asks for it through this override.
            this.GridControl = this.GridControlProvider.DeviceCatalogGrid;
        }
    }
}
