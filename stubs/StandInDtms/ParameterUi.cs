// Stand-in DTM pair (a communication DTM and a device DTM) for the frame's own code to run against; not a vendor's DTM.
using System;
using System.Linq;
using System.Windows.Forms;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace StandInDtms
{
    /// <summary>
    /// The user interface function of both stand-in DTMs: a list of the parameter set, read from
    /// the DTM through its user interface messaging.
    /// </summary>
    public class ParameterUi : IDtmUiControlFunction
    {
        private IDtmUiMessaging _messaging;
        private ListBox _list;

        public string DtmSystemGuiLabel { get; set; }

        public TraceEventType TraceLevel { get; set; }

        public IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return AsyncOperation<bool>.Start(operation =>
            {
                if (functionId != DtmBase.ParametersUiFunctionId)
                {
                    throw new FdtOperationFailedException("No user interface function with id " + functionId);
                }

                _messaging = dtmUiMessaging;
                return true;
            }, callback, asyncState);
        }

        public void EndInit(IAsyncResult asyncResult)
        {
            AsyncOperation<bool>.End(asyncResult);
        }

        /// <summary>
        /// Releases the list the window showed.
        /// </summary>
        public IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            _list.Dispose();
            return AsyncOperation<FunctionResult>.Start(operation =>
            {
                _messaging = null;
                return new FunctionResult();
            }, callback, asyncState);
        }

        public FunctionResult EndClose(IAsyncResult asyncResult)
        {
            return AsyncOperation<FunctionResult>.End(asyncResult);
        }

        /// <summary>
        /// A read-only list of "name = value" lines.
        /// </summary>
        public object CreateControl()
        {
            var requests = new FdtList<DtmRequestMessage> { new ParameterRequest() };
            FdtList<DtmResponseMessage> responses = _messaging.EndSendMessages(_messaging.BeginSendMessages(requests, null, null, null));
            var response = responses.OfType<ParameterResponse>().First();
            _list = new ListBox { Dock = DockStyle.Fill };
            foreach (var parameter in response.Parameters)
            {
                _list.Items.Add(parameter.Key + " = " + parameter.Value);
            }

            return _list;
        }

        public void ControlLoaded()
        {
        }
    }
}
