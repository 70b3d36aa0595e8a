using System.Windows.Forms;

namespace MelmeNix.Application.Infrastructure
{
    public interface IClipboardUtility
    {
        /// <summary>
        /// Retrieves the data that is currently on the system Clipboard.
        /// </summary>
        /// <returns>The data that is currently in the Clipboard, or null if the Clipboard is empty.</returns>
        IDataObject GetDataObject();

        /// <summary>
        /// Places nonpersistent data on the system Clipboard, specifying whether to keep the data on the Clipboard after the application exits.
        /// </summary>
        /// <param name="data">The data to place on the Clipboard.</param>
        /// <param name="copy">true to keep the data on the Clipboard after the application exits; otherwise, false.</param>
        /// <param name="retryTimes">The number of times to repeat setting the DataObject</param>
        /// <param name="retryDelay">The number of milliseconds to wait before repeating setting the DataObject</param>
        void SetDataObject(object data, bool copy, int retryTimes, int retryDelay);
    }
}
