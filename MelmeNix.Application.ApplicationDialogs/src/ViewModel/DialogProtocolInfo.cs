using System;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// A protocol offered in the protocol selection dialog: its catalogue id and shown name.
    /// </summary>
    public class DialogProtocolInfo
    {
        public Guid ProtocolGuid { get; set; }

        public string ProtocolName { get; set; }
    }
}
