/*
 * Modal WinForms dialog that lists scan results as checkable rows: address, manufacturer, type and
 * the device type assigned from the catalogue. ShowDialog builds one row per result from the FDT2
 * or FDT3 identification data, and a row starts checked only when a device type was matched. After
 * OK, the AssignedDeviceInfo of each checked row that has a device type goes into the caller's
 * list. "Change assignment" opens a second dialog for the selected row and, on OK, shows the new
 * type and checks the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fdt.Dtm;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Scanning.GUI;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.Presentations
{
    /// <summary>
    /// Shows the devices the scan found, one row each, with the device type assigned from the
    /// catalogue. Rows with a device type start checked; OK hands the checked rows on as
    /// AssignedDeviceInfo entries. "Change assignment" lets the user pick another device type.
    /// </summary>
    public class IScanResultsDialog : Form
    {
        private readonly ScanService _scanService;
        private readonly ILoggingService _loggingService;
        private readonly IExceptionService _exceptionService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ListView _listView;
        private readonly Button _okButton;
        private readonly Button _cancelButton;
        private readonly Button _changeAssignmentButton;

        public IScanResultsDialog(ScanService scanService, ILoggingService loggingService, IExceptionService exceptionService,
            IDesktopFrameManager desktopFrameManager, ICursorStateService cursorStateService, IMessageBoxService messageBoxService,
            IOnlineHelpManager onlineHelpManager, IDialogService dialogService)
        {
            _scanService = scanService;
            _loggingService = loggingService;
            _exceptionService = exceptionService;
            _messageBoxService = messageBoxService;

            Text = "OverviewMatchedIScanResultsWindow";
            Width = 640;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;

            // The checkboxes mark the rows to add; with MultiSelect off, Change assignment acts on
            // at most one selected row.
            _listView = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, MultiSelect = false };
            _listView.Columns.Add("Address", 80);
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.Manufacturer), 120);
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.Type), 160);
            // This fourth column (SubItems[3]) holds the assigned device type's name, which
            // OnChangeAssignment rewrites.
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ChangeAssignmentDeviceCaption), 240);

            // A DialogResult on a button closes the modal form with that result, without any click
            // handler.
            _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            _cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            _changeAssignmentButton = new Button { Text = "Change assignment", AutoSize = true };
            _changeAssignmentButton.Click += OnChangeAssignment;
            // Right-to-left flow puts the first control added, Cancel, at the right edge, followed
            // by OK and then Change assignment.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(_cancelButton);
            buttons.Controls.Add(_okButton);
            buttons.Controls.Add(_changeAssignmentButton);
            // The list is added first because WinForms docks later-added controls first, so the
            // bottom panel takes its strip and the list fills the rest.
            Controls.Add(_listView);
            Controls.Add(buttons);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
        }

        /// <summary>
        /// The rows shown, one per scanned device.
        /// </summary>
        public IList<TreeNodeInfoBase> Rows
        {
            // Each row's Tag is the TreeNodeInfoBase set in AddRow; a new list is returned, so
            // changing it does not change the view.
            get { return _listView.Items.Cast<ListViewItem>().Select(item => (TreeNodeInfoBase)item.Tag).ToList(); }
        }

        /// <summary>
        /// Fills the list from the matching results (MatchingResults entries), shows it modal and,
        /// on OK, puts the checked rows' AssignedDeviceInfo into devicesToBeAddedToTopology.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, ArrayList matchingResults, IProjectNode node,
            ArrayList devicesToBeAddedToTopology, bool createNetwork)
        {
            // Clearing first means repeated calls show only the current results.
            _listView.Items.Clear();
            foreach (MatchingResults results in matchingResults)
            {
                foreach (var row in results.QueryResults)
                {
                    // Results without recognised scan info come back as null and get no row.
                    var info = CreateTreeNodeInfo(row, results.Proxy, node);
                    if (info != null)
                    {
                        AddRow(info);
                    }
                }
            }

            // The base ShowDialog shows the form modal, and the checked rows are read only after
            // it closes.
            var result = ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                foreach (ListViewItem item in _listView.CheckedItems)
                {
                    var info = (TreeNodeInfoBase)item.Tag;
                    // A checked row without a device type is skipped, so only rows with an
                    // assigned type reach devicesToBeAddedToTopology.
                    if (info.AssignedDeviceTypeInfo.DeviceTypeInfo != null)
                    {
                        devicesToBeAddedToTopology.Add(info.AssignedDeviceTypeInfo);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a row's info from the first result of the row, in its FDT2 or FDT3 form; an empty
        /// row or any other result kind gives null.
        /// </summary>
        private TreeNodeInfoBase CreateTreeNodeInfo(MatchingDeviceResult[] row, ICommChannelProxy proxy, IProjectNode node)
        {
            DeviceScanInfo scanInfo = null;
            IDeviceIdentificationEntry identification = null;
            // Only row[0] is examined; for a row [fdt3Result, other], only fdt3Result is used.
            var fdt2 = row.Length > 0 ? row[0] as MatchingDeviceResultFdt2 : null;
            var fdt3 = row.Length > 0 ? row[0] as MatchingDeviceResultFdt3 : null;
            if (fdt2 != null)
            {
                scanInfo = fdt2.IdentInfo;
                identification = fdt2.DeviceIdentificationEntry;
            }
            else if (fdt3 != null)
            {
                scanInfo = fdt3.IdentInfo;
                identification = fdt3.DeviceIdentificationEntry;
            }
            if (scanInfo == null)
            {
                return null;
            }

            // With no identification entry, the info gets a null array instead of a one-element
            // array.
            var identifications = identification == null ? null : new[] { identification };
            // Both the FDT2 and the FDT3 form are wrapped in TreeNodeInfoFdt3.
            var info = new TreeNodeInfoFdt3(proxy, identifications, scanInfo, _loggingService);
            // row[0][0] is the first candidate device type; without one it stays null, so the row
            // starts unchecked and is left out on OK.
            info.AssignedDeviceTypeInfo = new AssignedDeviceInfo
            {
                DeviceTypeInfo = row[0].Count > 0 ? row[0][0] : null,
                DeviceIdentification = identification,
                AssignedDeviceAddress = info.AssignedDeviceAddress,
                Proxy = proxy,
                ProtocolId = scanInfo.ProtocolId,
                Node = node
            };
            return info;
        }

        private void AddRow(TreeNodeInfoBase info)
        {
            var deviceType = info.AssignedDeviceTypeInfo.DeviceTypeInfo;
            // A row starts checked only when a device type was matched.
            var item = new ListViewItem(new[] { info.GetAddress(), info.GetManufacturer(), info.GetTypeId(), deviceType == null ? string.Empty : deviceType.Name })
            {
                Tag = info,
                Checked = deviceType != null
            };
            _listView.Items.Add(item);
        }

        private void OnChangeAssignment(object sender, EventArgs e)
        {
            // With no row selected the button does nothing.
            if (_listView.SelectedItems.Count == 0)
            {
                return;
            }

            var item = _listView.SelectedItems[0];
            var info = (TreeNodeInfoBase)item.Tag;
            try
            {
                // Failures while creating or showing the dialog go to the exception service
                // instead of leaving the click handler.
                using (var dialog = (ChangeAssignmentDialog)GuiFactory.GetInstance().CreateForm(GuiFactory.Forms.ChangeAssignmentdialog))
                {
                    if (dialog.ShowDialog(this, info) == DialogResult.OK)
                    {
                        // After OK, the column shows the device type now held in the row's
                        // assignment, and checking the row means OK will pass it on.
                        item.SubItems[3].Text = info.AssignedDeviceTypeInfo.DeviceTypeInfo.Name;
                        item.Checked = true;
                    }
                }
            }
            catch (Exception exception)
            {
                _exceptionService.HandleException(exception);
            }
        }
    }
}
