using System;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// A notification of the audit trail for the user; one that needs confirmation stays until
    /// the user confirms it.
    /// </summary>
    public class AuditTrailUserNotificationEventArgs : EventArgs
    {
        public AuditTrailUserNotificationEventArgs(string message, bool needsConfirmation)
        {
            this.MessageId = Guid.NewGuid().ToString("D");
            this.Message = message;
            this.NeedsConfirmation = needsConfirmation;
        }

        public string MessageId { get; private set; }

        public string Message { get; private set; }

        public bool NeedsConfirmation { get; private set; }
    }
}
