using System;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The events of the import and export manager.
    /// </summary>
    public class ImportExportManagerEvents : BaseEvents
    {
        public event ImportExportErrorEventHandler Error;

        public event Action<bool> ImportFinished;

        public event Action ImportStateChanged;

        /// <summary>
        /// Called synchronously, so a subscriber's answer takes effect before the next node.
        /// </summary>
        public void OnError(object sender, ITypeInfoProvider dtmInfo, string tag, Exception exception)
        {
            Error?.Invoke(sender, dtmInfo, tag, exception);
        }

        public void OnImportFinished(bool isCanceled)
        {
            ImportFinished?.Invoke(isCanceled);
        }

        public void OnImportStateChanged()
        {
            ImportStateChanged?.Invoke();
        }
    }
}
