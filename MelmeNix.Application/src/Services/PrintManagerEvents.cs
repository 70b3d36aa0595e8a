using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The events of the print manager: progress, and errors of single DTMs while printing.
    /// </summary>
    public class PrintManagerEvents : BaseEvents
    {
        public event DTMErrorLogEventHandler DTMError;

        public void OnDTMError(object sender, IDTMListItem dtmInfo, string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMErrorLogEventHandler(OnDTMError), new object[] { sender, dtmInfo, message });
                return;
            }

            try
            {
                DTMError?.Invoke(sender, dtmInfo, message);
            }
            catch (System.Exception exc)
            {
                LogException(exc);
            }
        }
    }
}
