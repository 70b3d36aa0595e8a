/*
 * Raises ErrorAcknowledged for a sender, rerouting the call through BeginInvoke when
 * InvokeRequired is true.
 */
namespace MelmeNix.Application.Services
{
    public class StatusServiceEvents : BaseEvents
    {
        public event ErrorAcknowledgedEventHandler ErrorAcknowledged;

        public void OnErrorAcknowledged(object sender)
        {
            // Re-submits this same method with the same sender and returns, so handlers run only
            // on that later call.
            if (InvokeRequired)
            {
                BeginInvoke(new ErrorAcknowledgedEventHandler(OnErrorAcknowledged), new object[] { sender });
                return;
            }

            if (ErrorAcknowledged != null)
            {
                ErrorAcknowledged(sender);
            }
        }
    }
}
