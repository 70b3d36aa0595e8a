/*
 * Grid control that creates a custom automation peer and raises RowRequiredEvent with an
 * automation id when an automation client sets that peer's value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using DevExpress.Xpf.Grid;

namespace MelmeNix.Application.Infrastructure.View
{
   
    // This class extends GridControl's UI Automation functionality so that it implements the Value control pattern.
    public class CustomGridControl : GridControl
    {
        /// <summary>
        /// It starts with an empty delegate, so raising it needs no null check.
        /// </summary>
        public event EventHandler<RowRequiredEventArgs> RowRequiredEvent = delegate { };

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new CustomGridControlAutomationPeer(this);
        }

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void RaiseRowRequiredEvent(string automationiId)
        {
            RowRequiredEvent(this, new RowRequiredEventArgs(automationiId));
        }
    }
}
