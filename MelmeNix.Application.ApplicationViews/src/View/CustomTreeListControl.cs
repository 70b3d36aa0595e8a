namespace MelmeNix.Application.ApplicationViews.View
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using DevExpress.Xpf.Grid;
    using MelmeNix.Application.Infrastructure.View;

    /// <summary>
    /// The network view's tree list; UI automation asks it for the node with an automation id.
    /// </summary>
    public class CustomTreeListControl : TreeListControl
    {
        /// <summary>
        /// Initialized with an empty delegate so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<RowRequiredEventArgs> TreeItemRequiredEvent = delegate { };

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void RaiseTreeItemRequiredEvent(string automationId)
        {
            TreeItemRequiredEvent(this, new RowRequiredEventArgs(automationId));
        }
    }
}
