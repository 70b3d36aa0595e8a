/*
 * Sets up the shared contextual grid for the error log, hosted in the log view tab. It has a
 * localized label and enables grouping, the search panel and the auto filter row. The grid control
 * itself is taken from the provider's error log grid when the base class asks for it.
 */
using System.ComponentModel.Composition;
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Extension;

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export("ErrorLogContextualGrid", typeof(IContextualGrid))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ErrorLogContextualGrid : ContextualGridBase
    {
        [ImportingConstructor]
        public ErrorLogContextualGrid(IGridControlProvider gridControlProvider, ILocalizeService localizeService)
            : base(gridControlProvider)
        {
            HostWindowType = ToolWindowType.LogViewTab;

            Label = localizeService.GetLocalizedStringByKey(ResourceCategory.ToolWindow, "Ribbon_ContextualHeader_ErrorLog");
            SupportGroups = true;
            SupportSearchPanel = true;
            CanShowAutoFilterRow = true;
        }

        /// <summary>
        /// Called from the base class instead of the constructor, so the grid is fetched from the
        /// provider at whatever time the base initializes it.
        /// </summary>
        protected override void InitializeGridControl()
        {
            GridControl = GridControlProvider.ErrorLogGrid;
        }
    }
}
