/*
 * Drives WebDataConnector against a messaging object kept in memory. That object counts requests,
 * answers each with an empty response, confirms every cancel and records each terminated invoke
 * ID. The test checks that requests pass through only while the UI open flag is set, and that
 * clearing the flag terminates the session by the invoke ID given to Init.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fdt.Fits;
using SydaRio.FdtContainer.DtmWebUiHost;
using Xunit;

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// 071's connector between a web user interface page and its DTM's messaging (no browser needed).
    /// </summary>
    public class WebDataConnectorTests
    {
        [Fact]
        public async Task ConnectorHandsRequestsOnOnlyWhileTheUiIsOpenAndEndsTheSessionWhenItCloses ()
        {
            var messaging = new TestMessaging ();
            var connector = new WebDataConnector (messaging);
            await connector.Init ("wss://localhost/fits", "dtm-tag", 3, "invoke-1");

            // While the UI is not flagged open, a send returns null and never reaches the
            // messaging, as the request count of zero shows.
            Assert.Null (await connector.SendMessagesAsync ("{}"));
            Assert.Equal (0, messaging.Requests);

            connector.SetUiOpenFlag (true);
            Assert.Equal ("{}", await connector.SendMessagesAsync ("{}"));
            // The cancel answer is JSON built from the request ID and the result the cancel
            // callback reported.
            Assert.Equal ("{\"requestid\":\"request-1\",\"cancelResult\":true}", await connector.CancelSendMessagesAsync ("request-1"));
            Assert.Equal (1, messaging.Requests);
            Assert.Empty (messaging.Terminated);

            connector.SetUiOpenFlag (false);
            Assert.Equal (new [ ] { "invoke-1" }, messaging.Terminated);
            // After the flag is cleared, cancels return null as well.
            Assert.Null (await connector.CancelSendMessagesAsync ("request-2"));
        }

        private sealed class TestMessaging : IDtmWebUiMessaging
        {
            public int Requests { get; private set; }

            public List<string> Terminated { get; } = new List<string> ();

            public void Init (string wssUrl, string systemTag, int functionId, string invokeId)
            {
            }

            /// <summary>
            /// Answers synchronously with an empty response, which the connector returns as "{}".
            /// </summary>
            public void SendMessagesAsync (FdtFitsRequest request, Action<FdtFitsResponse> responseCallback)
            {
                this.Requests++;
                responseCallback (new FdtFitsResponse ());
            }

            public void CancelSendMessagesAsync (string requestId, Action<string, bool> cancelCallback) => cancelCallback (requestId, true);

            public void Terminate (string invokeId) => this.Terminated.Add (invokeId);
        }
    }
}
