using System;

namespace SydaRio.FdtContainer.DtmWebUiHost.Messages
{
    /// <summary>
    /// The user asks to see the unconfirmed messages of a DTM.
    /// </summary>
    public class ShowUnconfirmedMessagesEventArgs : EventArgs
    {
        public ShowUnconfirmedMessagesEventArgs(string dtmSystemTag)
        {
            this.DtmSystemTag = dtmSystemTag;
        }

        public string DtmSystemTag { get; private set; }
    }
}
