/*
 * Bridges script in the web page to the host's FDT messaging. The object is exposed to JavaScript
 * under JavascriptObjectName, and each script call is forwarded to the IDtmWebUiMessaging given at
 * construction. Init records the invoke id and passes the connection details on. SendMessagesAsync
 * and CancelSendMessagesAsync turn the callback-based messaging calls into awaitable strings by
 * waiting on a semaphore that the callback releases. A UI-open flag, set through SetUiOpenFlag and
 * guarded by a lock, gates both calls, and closing the UI terminates the session for the stored
 * invoke id.
 */
using Fdt.Fits;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// AutoDual together with ComVisible lets the WebView2 host-object bridge call these public
    /// members from script.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class WebDataConnector
    {
        #region Public constants

        /// <summary>
        /// Must equal the literal name the host control uses when adding and removing this object
        /// in script; otherwise the page finds no object under this name.
        /// </summary>
        public const string JavascriptObjectName = "PrivateFdtWebDataConnector";

        #endregion

        #region Private constants

        private const int WaitTimeout = 5 * 60 * 1000; // 5 minutes

        #endregion

        #region Fields

        private readonly IDtmWebUiMessaging _uiMessaging;

        /// <summary>
        /// False from construction, so both message calls return null until SetUiOpenFlag(true) is
        /// called.
        /// </summary>
        private bool _uiOpenedFlag;

        /// <summary>
        /// Holds the Guid.Empty string until Init stores the id from script; SetUiOpenFlag(false)
        /// passes whatever value is current to Terminate.
        /// </summary>
        private string _invokeId;

        private readonly object _uiOpenedFlagLock = new object();

        #endregion

        #region Construction

        public WebDataConnector(IDtmWebUiMessaging uiMessaging)
        {
            this._uiMessaging = uiMessaging;
            this._invokeId = Guid.Empty.ToString();
        }

        #endregion

        #region Public methods

        public async Task<bool> Init(string wssUrl, string systemTag, int functionId, string invokeId)
        {
            Trace($"Init from JS: {wssUrl}, {systemTag}, {functionId}, {invokeId}");
            this._invokeId = invokeId;
            this._uiMessaging.Init(wssUrl, systemTag, functionId, invokeId);
            // The returned value is always true; an exception thrown by the messaging Init faults
            // the task instead.
            return await Task.FromResult(true);
        }

        public async Task<string> SendMessagesAsync(string data)
        {
            // The lock covers only the read, so the UI may still close while the request is in
            // flight.
            lock (this._uiOpenedFlagLock)
            {
                if (!this._uiOpenedFlag)
                {
                    Trace("WARNING!!, WebUI was already closed. SendMessagesAsync is ignored.");
                    return null;
                }
            }

            Trace("SendMessagesAsync from JS");
            var result = string.Empty;

            // Starts at zero, so WaitAsync blocks until the response callback calls Release.
            var semaphore = new SemaphoreSlim(0, 1);

            try
            {
                var fitsRequest = JsonConvert.DeserializeObject<FdtFitsRequest>(data);
                this._uiMessaging.SendMessagesAsync(
                    fitsRequest,
                    fitsResponse =>
                    {
                        result = JsonConvert.SerializeObject(fitsResponse);
                        Trace($"SendMessagesAsync to JS: {result}");
                        semaphore.Release();
                    });
                // If no response arrives within WaitTimeout, WaitAsync returns false and the
                // method returns the empty string, not null, so callers can tell a timeout ("")
                // from a closed UI (null).
                await semaphore.WaitAsync(WaitTimeout);
            }
            finally
            {
                semaphore.Dispose();
            }

            return result;
        }

        public async Task<string> CancelSendMessagesAsync(string requestId)
        {
            lock (this._uiOpenedFlagLock)
            {
                if (!this._uiOpenedFlag)
                {
                    Trace("WARNING!!, WebUI was already closed. CancelSendMessagesAsync is ignored.");
                    return null;
                }
            }

            Trace($"CancelSendMessagesAsync from JS: {requestId}");
            var result = string.Empty;

            var semaphore = new SemaphoreSlim(0, 1);

            try
            {
                this._uiMessaging.CancelSendMessagesAsync(
                    requestId,
                    (rId, cancelResult) =>
                    {
                        // Property names come from the anonymous type, e.g. rId "r1" with
                        // cancelResult true gives {"requestid":"r1","cancelResult":true}.
                        result = JsonConvert.SerializeObject(new { requestid = rId, cancelResult });
                        semaphore.Release();
                    });
                await semaphore.WaitAsync(WaitTimeout);
            }
            finally
            {
                semaphore.Dispose();
            }

            return result;
        }

        public void SetUiOpenFlag(bool opened)
        {
            Boolean needToTerminate = false;

            // The flag update shares one lock with the checks in the message calls; Terminate runs
            // after the lock is released, so it does not hold those checks up.
            lock (this._uiOpenedFlagLock)
            {
                this._uiOpenedFlag = opened;
                needToTerminate = !this._uiOpenedFlag;
            }

            // Every call with false terminates, including repeated ones.
            if (needToTerminate)
            {
                _uiMessaging.Terminate(this._invokeId);
            }
        }

        #endregion

        #region Private methods

        private static void Trace(string message)
        {
        }

        #endregion
    }
}
