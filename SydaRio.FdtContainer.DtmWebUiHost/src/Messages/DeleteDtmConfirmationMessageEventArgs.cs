using System;

namespace SydaRio.FdtContainer.DtmWebUiHost.Messages
{
    /// <summary>
    /// A confirmation message of a DTM was confirmed and leaves every host of that DTM.
    /// </summary>
    public class DeleteDtmConfirmationMessageEventArgs : EventArgs
    {
        public DeleteDtmConfirmationMessageEventArgs(string dtmId, string messageId)
        {
            this.DtmId = dtmId;
            this.MessageId = messageId;
        }

        public string DtmId { get; private set; }

        public string MessageId { get; private set; }
    }
}
