using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// This class provide the Monitor view contextual grid.
    /// </summary>
    [Export("MonitorViewContextualGrid", typeof(IContextualGrid))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MonitorViewContextualGrid : ContextualGridBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorViewContextualGrid"/> class.
        /// </summary>
        /// <param name="gridControlProvider">The grid control provider.</param>
        /// <param name="localizeService">The localize service.</param>
        [ImportingConstructor]
        public MonitorViewContextualGrid(IGridControlProvider gridControlProvider, ILocalizeService localizeService)
            : base(gridControlProvider)
        {
            this.HostWindowType = ToolWindowType.MonitorView;
            this.Label = localizeService.GetLocalizedStringByKey(ResourceCategory.UI, "Ribbon_ContextualHeader_FDTMonitor");
            // These flags turn on grouping, the search panel and the auto filter row for the
            // monitor grid's contextual tab.
            this.SupportGroups = true;
            this.SupportSearchPanel = true;
            this.CanShowAutoFilterRow = true;
        }
        
        /// <summary>
        /// Initialize GridControl.
        /// </summary>
        protected override void InitializeGridControl()
        {
            // May be null until the provider has found the monitor grid.
            this.GridControl = this.GridControlProvider.MonitorGrid;
        }
    }
}
