using System.ComponentModel.Composition;
using System.Windows.Forms;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;

namespace MelmeNix.Application.Scanning.GUI
{
    /// <summary>
    /// Lets the user assign another catalogue device type to a scanned device, in the change
    /// assignment dialog the dialog service shows.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangeAssignmentDialog : Form
    {
        private readonly IDialogService _dialogService;

        [ImportingConstructor]
        public ChangeAssignmentDialog(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Offers the device types for the scanned device; on OK the chosen one is assigned to it.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, TreeNodeInfoBase info)
        {
            var changeAssignmentDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("ChangeAssignmentDialog");
            changeAssignmentDialog.Initialize(info, info.AssignedDeviceTypeInfo);
            return _dialogService.ShowDialog(changeAssignmentDialog) == true ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
