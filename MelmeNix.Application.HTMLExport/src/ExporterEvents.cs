using MelmeNix.Runtime;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// exporter event summary
    /// </summary>
    class ExporterEvents
    {
        /// <summary>
        /// export progress event
        /// </summary>
        public event ProgressEventHandler Progress
        {
            add { _exportProgressEvent += value; }
            remove { _exportProgressEvent -= value; }
        }

        #region Events Member Variables
        /// <summary>
        /// Backing delegate for the explicit add/remove accessors; null until the first handler
        /// subscribes.
        /// </summary>
        private ProgressEventHandler _exportProgressEvent;
        #endregion

        #region Events Raise Handling Functions

        /// <summary>
        /// raise progress event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">arguments</param>
        internal void OnProgress(object sender, ProgressEventArgs args)
        {
            // Null when nobody subscribed, in which case raising progress does nothing.
            _exportProgressEvent?.Invoke(sender, args);
        }
        #endregion
    }
}
