using System;

namespace SydaRio.FdtContainer.DtmWebUiHost.Messages
{
    /// <summary>
    /// Events of a web user interface's page.
    /// </summary>
    public interface IDtmWebUiMessageEvents
    {
        /// <summary>
        /// The page has loaded and got its frame id; the argument tells whether it is ready.
        /// </summary>
        event EventHandler<bool> FrameInitialized;
    }
}
