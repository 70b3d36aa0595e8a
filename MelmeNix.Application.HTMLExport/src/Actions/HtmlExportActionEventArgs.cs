using System;

namespace MelmeNix.Application.HTMLExport.Actions
{
    /// <summary>
    /// Special arguments for the HTML-Export action.
    /// </summary>
    public class HtmlExportActionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlExportActionEventArgs"/> class.
        /// </summary>
        /// <param name="dtmId">DTM identifier.</param>
        /// <param name="functionId">Function identifier.</param>
        public HtmlExportActionEventArgs(string dtmId, string functionId)
        {
            // Used by Execute to resolve the node to export; an unknown id makes the user see a
            // warning instead of an export.
            DtmId = dtmId;
            FunctionId = functionId;
        }

        /// <summary>
        /// Gets the DTM id.
        /// </summary>
        /// <value>
        /// The DTM id.
        /// </value>
        public string DtmId { get; private set; }

        /// <summary>
        /// Gets the function id.
        /// </summary>
        /// <value>
        /// The function id.
        /// </value>
        public string FunctionId { get; private set; }
    }
}
