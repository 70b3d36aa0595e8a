/*
 * Exposes tracing to the page's script under JavascriptObjectName, handing each call unchanged to
 * the IWebTrace supplied at construction, so script can check whether a level is enabled before
 * building a trace message.
 */
using Fdt.Fits;
using MelmeNix.Runtime;
using System.Runtime.InteropServices;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class WebTrace
    {
        #region Public constants

        /// <summary>
        /// Must match the literal the host control uses when adding and removing this object in
        /// script.
        /// </summary>
        public const string JavascriptObjectName = "PrivateFdtWebTrace";

        #endregion

        #region Fields

        private readonly IWebTrace _webTrace;

        #endregion

        #region Construction

        public WebTrace(IWebTrace webTrace)
        {
            this._webTrace = webTrace;
        }

        #endregion

        #region Public method

        public void Trace(WebTraceLevel level, string context, string message, string error)
        {
            _webTrace.Trace(level, context, message, error);
        }

        public bool IsTraceLevelEnabled(WebTraceLevel level)
        {
            return _webTrace.IsTraceLevelEnabled(level);
        }

        #endregion
    }
}
