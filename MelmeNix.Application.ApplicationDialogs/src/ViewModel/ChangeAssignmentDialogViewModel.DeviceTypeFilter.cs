using Jigfdt.Fdt100;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    public partial class ChangeAssignmentDialogViewModel
    {
        /// <summary>
        /// True when the scanned device hangs on a channel of the first FDT version that does not
        /// implement IFdtChannelSubTopology2: such a channel takes no device type of FDT 2.x or
        /// FDT 3.x, so the catalogue list leaves them out and the dialog says why.
        /// </summary>
        private bool GetWhetherToSkipFdt2AndFdt3DeviceTypes()
        {
            var fdt1ChannelProxy = _info.ChannelProxy as IFDT12xCommChannelProxy;
            return fdt1ChannelProxy != null && !(fdt1ChannelProxy.FDTChannel is IFdtChannelSubTopology2);
        }
    }
}
