using Fdt.Fits;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using SydaRio.FdtContainer.DtmWebUiHost.Messages;
using System;
using System.Runtime.InteropServices;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// The web user interface function of a DTM as its page sees it: registered with the page as
    /// PrivateDtmWebUiFunctionCallback, it hands the page the DTM's messaging (WebDataConnector)
    /// and trace (WebTrace) and tells the host when the page is initialized. The page's side is
    /// WebDataConnector.js.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class DtmWebUiFunctionWrapper : IDtmWebUiFunction, IDtmWebUiMessageEvents
    {
        #region Fields

        private readonly WebView2 _browser;

        private bool _showIdentArea;

        #endregion

        #region Construction

        public DtmWebUiFunctionWrapper(WebView2 browser)
        {
            _browser = browser;
        }

        #endregion

        #region Events

        public event EventHandler<bool> FrameInitialized;

        #endregion

        #region Public properties

        public WebDataConnector WebDataConnector { get; private set; }

        public WebTrace WebTrace { get; private set; }

        /// <summary>
        /// Whether the page shows its identification area; the page is told at once.
        /// </summary>
        public bool ShowIdentArea
        {
            get
            {
                return _showIdentArea;
            }

            set
            {
                _showIdentArea = value;
                _browser.CoreWebView2?.ExecuteScriptAsync("FdtWebDataConnector.showIdentArea(" + JsonConvert.SerializeObject(value) + ");");
            }
        }

        #endregion

        #region Public methods

        public void Connect(IDtmWebUiMessaging uiMessaging, IWebTrace webTrace)
        {
            WebDataConnector = new WebDataConnector(uiMessaging);
            WebTrace = new WebTrace(webTrace);
        }

        public void OnFrameInitialized(bool initialized)
        {
            FrameInitialized?.Invoke(this, initialized);
        }

        /// <summary>
        /// Has the page call Init of its WebDataConnector again, with the arguments of its last call.
        /// </summary>
        public void ReCallInitAsync()
        {
            _browser.CoreWebView2?.ExecuteScriptAsync("FdtWebDataConnector.reInit();");
        }

        #endregion
    }
}
