/*
 * Automation peer for CustomGridControl that supports the Value pattern. Setting its value through
 * UI Automation raises the grid's RowRequiredEvent with the given string, and rows get
 * CustomGridRowAutomationPeer instances.
 */
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Automation;

namespace MelmeNix.Application.Infrastructure.View
{
    public class CustomGridControlAutomationPeer : GridControlAutomationPeer, IValueProvider
    {
        public CustomGridControlAutomationPeer(GridControl gridControl)
            : base(gridControl)
        {

        }

        protected override AutomationPeer CreateRowPeer(int rowHandle)
        {
            // With no view there is nothing to locate cell elements in, so the base row peer is
            // used.
            if (GridControl == null || GridControl.View == null)
                return base.CreateRowPeer(rowHandle);

            return new CustomGridRowAutomationPeer(rowHandle, GridControl, GridControl.View);
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            // Answering the Value pattern with this peer is what lets automation clients call
            // SetValue.
            if (patternInterface == PatternInterface.Value)
                return this;
            return base.GetPattern(patternInterface);
        }

        string IValueProvider.Value
        {
            get { return "Original Value"; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void SetValue(string value)
        {
            if (Owner is CustomGridControl gridControl)
            {
                gridControl.RaiseRowRequiredEvent(value);
            }
        }
    }
}
