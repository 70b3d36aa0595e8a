using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Scanning.GUI
{
    /// <summary>
    /// Lets the user assign another catalogue device type to a scanned device: every device type
    /// that requires the protocol the device was found with is offered.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangeAssignmentDialog : Form
    {
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly ListView _listView;
        private TreeNodeInfoBase _info;

        [ImportingConstructor]
        public ChangeAssignmentDialog(IDtmCatalogueService dtmCatalogueService)
        {
            _dtmCatalogueService = dtmCatalogueService;
            Text = "ChangeAssignmentdialog";
            Width = 520;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            _listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ChangeAssignmentDeviceCaption), 220);
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ChangeAssignmentVersionCaption), 100);
            _listView.Columns.Add(TokenBundle.ResourceManager.GetString(TokenBundle.ScanningResources.ChangeAssignmentVendorCaption), 160);
            var okButton = new Button { Text = "OK" };
            okButton.Click += OnOk;
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(_listView);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Offers the device types for the scanned device; on OK the chosen one is assigned to it.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, TreeNodeInfoBase info)
        {
            _info = info;
            var protocolId = new Guid(info.GetProtocolId());
            _listView.Items.Clear();
            foreach (var deviceType in _dtmCatalogueService.Catalogue.DeviceTypeQuery(string.Empty, string.Empty)
                .Where(type => type.RequiredProtocols.Any(protocol => protocol.ProtocolId == protocolId)))
            {
                var item = new ListViewItem(new[] { deviceType.Name, deviceType.Version, deviceType.Vendor.Name }) { Tag = deviceType };
                _listView.Items.Add(item);
                item.Selected = info.AssignedDeviceTypeInfo.DeviceTypeInfo != null && deviceType.Id == info.AssignedDeviceTypeInfo.DeviceTypeInfo.Id;
            }
            return ShowDialog(owner);
        }

        private void OnOk(object sender, EventArgs e)
        {
            if (_listView.SelectedItems.Count == 0)
            {
                return;
            }

            _info.AssignedDeviceTypeInfo.DeviceTypeInfo = (IDeviceTypeInfoEntry)_listView.SelectedItems[0].Tag;
            DialogResult = DialogResult.OK;
        }
    }
}
