using System;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// An audit trail message for the user of a web user interface; one that needs confirmation
    /// stays until the user confirms it.
    /// </summary>
    public class AuditTrailUserNotificationEventArgs : EventArgs
    {
        public AuditTrailUserNotificationEventArgs(string message, bool needsConfirmation)
        {
            Message = message;
            NeedsConfirmation = needsConfirmation;
            MessageId = Guid.NewGuid().ToString();
        }

        public string Message { get; private set; }

        public bool NeedsConfirmation { get; private set; }

        /// <summary>
        /// Gets the id by which a confirmation of the message is matched.
        /// </summary>
        public string MessageId { get; private set; }
    }
}
