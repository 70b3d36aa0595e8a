/*
 * Row automation peer that keeps one custom cell peer per column and builds its automation id from
 * the row. Negative row handles are treated as grouping rows and get the GroupingRow prefix plus
 * the handle. Rows whose data implements IDeviceCatalogue supply their own id, and other rows get
 * an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Automation.Peers;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.Automation;
using MelmeNix.Application.UiAutomation.AutomationId;

namespace MelmeNix.Application.Infrastructure.View
{
    public class CustomGridRowAutomationPeer : GridRowAutomationPeer
    {
        private readonly DataViewBase _dataViewBase;
        private readonly IDeviceCatalogue _rowData;
        private readonly int _rowHandle;
        private readonly Dictionary<int, CustomGridCellAutomationPeer> _cellPeers;

        public CustomGridRowAutomationPeer(int rowHandle, DataControlBase dataControl, DataViewBase dataViewBase) : base(rowHandle, dataControl)
        {
            _dataViewBase = dataViewBase;
            _cellPeers = new Dictionary<int, CustomGridCellAutomationPeer>();
            
            var data = dataControl.GetRow(rowHandle);
            // The row object is read once here; data that does not implement the interface leaves
            // this null.
            _rowData = data as IDeviceCatalogue;
            _rowHandle = rowHandle;
        }

        protected override GridCellAutomationPeer GetCellPeer(int columnIndex, bool force = false)
        {
            CustomGridCellAutomationPeer cellPeer = null;
            // The cache returns the same peer object for a column across repeated queries.
            if (!_cellPeers.TryGetValue(columnIndex, out cellPeer))
            {
                cellPeer = new CustomGridCellAutomationPeer(RowHandle, columnIndex, DataControl, _dataViewBase);
                _cellPeers[columnIndex] = cellPeer;
            }

            return cellPeer;
        }

        protected override string GetAutomationIdCore()
        {
            if (_rowHandle < 0)
            {
                // Example: handle -3 gives the GroupingRow prefix followed by "-3", formatted with
                // the invariant culture.
                return CommonAid.GroupingRow + _rowHandle.ToString(CultureInfo.InvariantCulture);
            }

            if (_rowData == null)
            {
                return String.Empty;
            }

            return _rowData.AutomationId;
        }
    }
}
