using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ApplicationViews.ViewModel;

namespace MelmeNix.Application.ApplicationViews.Service
{
    /// <summary>
    /// Public class MonitorViewLayoutAccessor
    /// </summary>
    [Export(typeof(ILayoutAccessor))]
    public class MonitorViewLayoutAccessor : LayoutAccessorBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorViewLayoutAccessor"/> class.
        /// </summary>
        /// <param name="layoutSettings">The layout settings.</param>
        /// <param name="gridControlProvider">The grid control provider.</param>
        /// <param name="xmlDocumentHelper">The XML document helper.</param>
        [ImportingConstructor]
        public MonitorViewLayoutAccessor(ILayoutSettings layoutSettings, IGridControlProvider gridControlProvider, IXmlDocumentHelper xmlDocumentHelper)
            : base(layoutSettings, gridControlProvider, xmlDocumentHelper)
        {
            this.Name = "MonitorViewLayoutAccessor";
            this.DefaultSettingName = "DefaultMonitorViewLayout.config";
            // The setting is read once here; later stores update LayoutSettings but not this
            // value.
            this.LayoutSettingValue = layoutSettings.MonitorViewLayoutSetting;
        }

        /// <summary>
        /// Stores the layout setting.
        /// </summary>
        /// <param name="layout">The layout.</param>
        protected override void StoreLayoutSetting(string layout)
        {
            this.LayoutSettings.MonitorViewLayoutSetting = layout;
        }

        /// <summary>
        /// Clears the filter string.
        /// </summary>
        protected override void ClearFilterString()
        {
            // Instead of clearing the filter, each restore puts back the view model's default
            // monitor filter.
            this.Grid.FilterCriteria = MonitorLogViewModel.DefaultDataFilter;
        }

        /// <summary>
        /// Finds the grid.
        /// </summary>
        protected override void FindGrid()
        {
            this.Grid = this.GridControlProvider.MonitorGrid;
        }

        /// <summary>
        /// Restores the layout.
        /// </summary>
        public override void RestoreLayout()
        {
            // Only restore layout XML from setting, if it is not null or empty.
            if (!string.IsNullOrEmpty(this.LayoutSettingValue))
            {
                // With no saved setting nothing is restored, so the monitor grid skips the
                // automatic reset to default that the base class would apply.
                base.RestoreLayout();
            }
        }
    }
}
