/*
 * Configures the contextual grid of the network view tool window. The constructor sets its host
 * window type, localized ribbon label and search, filter-row and grouping options. The overrides
 * bind the network view grid from the grid provider and resolve columns by export name.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.ComponentModel.Composition;

    using CommonServiceLocator;

    using MelmeNix.Application.Infrastructure;

    /// <summary>
    /// Represents the network view contextual grid.
    /// </summary>
    [Export("NetworkViewContextualGrid", typeof(IContextualGrid))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NetworkViewContextualGrid : ContextualGridBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkViewContextualGrid"/> class.
        /// </summary>
        /// <param name="gridControlProvider">The grid control provider.</param>
        /// <param name="localizeService">The localization service.</param>
        [ImportingConstructor]
        public NetworkViewContextualGrid(IGridControlProvider gridControlProvider, ILocalizeService localizeService)
            : base(gridControlProvider)
        {
            HostWindowType = ToolWindowType.NetworkView;
            Label = localizeService.GetLocalizedStringByKey(ResourceCategory.UserInterface, "Ribbon_ContextualHeader_NetworkView");
            SupportGroups = false;
            SupportSearchPanel = true;
            CanShowAutoFilterRow = true;
        }

        protected override void InitializeGridControl()
        {
            // Reads the grid from the provider's NetworkViewGrid property each time it is called.
            GridControl = GridControlProvider.NetworkViewGrid;
        }

        protected override IContextualGridColumn CreateContextualGridColumn()
        {
            // Each call asks the service locator for the IContextualGridColumn exported as
            // "TreeListContextualColumn"; whether the instance is new depends on that export's
            // creation policy.
            return ServiceLocator.Current.GetInstance<IContextualGridColumn>("TreeListContextualColumn");
        }
    }
}
