// Stand-in for the FDT standard's DTM function types (namespace Fdt.Dtm.Functions), written from the repo's callers.
using System;
using System.Runtime.Serialization;
using Fdt.Dtm.Ui;
using Fdt.Frame;

namespace Fdt.Dtm.Functions
{
    /// <summary>
    /// An entry of a DTM's function list.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ExecutableFunction))]
    [KnownType(typeof(UiFunction))]
    [KnownType(typeof(CommandFunction))]
    [KnownType(typeof(DocumentFunction))]
    [KnownType(typeof(FunctionGroup))]
    public abstract class FunctionItem
    {
        protected FunctionItem()
        {
            Enabled = true;
        }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public string Descriptor { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public bool Hidden { get; set; }
    }

    /// <summary>
    /// A function the frame can execute by its id.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExecutableFunction : FunctionItem
    {
        [DataMember]
        public int FunctionId { get; set; }

        [DataMember]
        public ApplicationId? ApplicationId { get; set; }
    }

    /// <summary>
    /// A function that opens a user interface of the DTM.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UiFunction : ExecutableFunction
    {
        /// <summary>
        /// The class that shows this function (an <see cref="IDtmUiControlFunction"/>).
        /// </summary>
        [DataMember]
        public DynamicClassReference UiClass { get; set; }
    }

    /// <summary>
    /// A function that runs without a user interface.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CommandFunction : ExecutableFunction
    {
    }

    /// <summary>
    /// A document the DTM offers.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DocumentReference
    {
        [DataMember]
        public Uri PathOrUrl { get; set; }
    }

    /// <summary>
    /// A function that shows a document.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DocumentFunction : FunctionItem
    {
        [DataMember]
        public DocumentReference Document { get; set; }
    }

    /// <summary>
    /// A group of function items.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionGroup : FunctionItem
    {
        public FunctionGroup()
        {
            FunctionItems = new FdtList<FunctionItem>();
        }

        [DataMember]
        public FdtList<FunctionItem> FunctionItems { get; set; }

        [DataMember]
        public ApplicationId? ApplicationId { get; set; }
    }

    /// <summary>
    /// The function list of a DTM.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionInfo : FdtDatatype<FunctionInfo>
    {
        public FunctionInfo()
        {
            FunctionItems = new FdtList<FunctionItem>();
        }

        [DataMember]
        public FdtList<FunctionItem> FunctionItems { get; set; }

        [DataMember]
        public int? DefaultFunctionId { get; set; }
    }

    /// <summary>
    /// An argument handed to a command function.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionArgument : FdtDatatype<FunctionArgument>
    {
    }

    /// <summary>
    /// The result of a function.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionResult : FdtDatatype<FunctionResult>
    {
    }

    /// <summary>
    /// The static functions a DTM offers for a device type.
    /// </summary>
    [Serializable]
    [DataContract]
    public class StaticFunctionInfo : FdtDatatype<StaticFunctionInfo>
    {
        public StaticFunctionInfo()
        {
            FunctionItems = new FdtList<FunctionItem>();
        }

        [DataMember]
        public FdtList<FunctionItem> FunctionItems { get; set; }
    }

    public delegate void FunctionsChangedEventHandler(Guid dtmSystemTag, FunctionInfo functions);

    public interface IFunction
    {
        event FunctionsChangedEventHandler FunctionsChanged;

        FunctionInfo FunctionInfo { get; }
    }

    public interface ICommandFunction
    {
        IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void CancelExecute(IAsyncResult asyncResult);

        FunctionResult EndExecute(IAsyncResult asyncResult);
    }

    public interface IStaticFunction
    {
        void Init(Guid staticFunctionTag, string dtmRootPath, ITrace trace, TraceEventType traceLevel);

        IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void CancelExecute(IAsyncResult asyncResult);

        FunctionResult EndExecute(IAsyncResult asyncResult);

        IAsyncResult BeginRelease(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndRelease(IAsyncResult asyncResult);
    }

    public interface IStaticFunction2
    {
        void Init(Guid staticFunctionTag, string dtmRootPath, ITrace trace, TraceEventType traceLevel, ICommunicationChannelProxy parentCommunicationChannel, Network.AddressInfo deviceAddresses, FdtList<Network.NetworkDataItem> networkDataItems);

        IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void CancelExecute(IAsyncResult asyncResult);

        FunctionResult EndExecute(IAsyncResult asyncResult);

        IAsyncResult BeginRelease(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndRelease(IAsyncResult asyncResult);
    }

    public interface IStaticFunctionInformation
    {
        StaticFunctionInfo GetStaticFunctions(TypeInfo type);
    }

    /// <summary>
    /// A DTM user interface shown as a control in the frame.
    /// </summary>
    public interface IDtmUiControlFunction
    {
        string DtmSystemGuiLabel { get; set; }

        TraceEventType TraceLevel { get; set; }

        IAsyncResult BeginInit(string dtmRootPath, int functionId, string initData, TypeInfo dtmTypeInfo, IDtmUiMessaging dtmUiMessaging, UserInfo userInfo, IFrame frame, CloseMeRequestHandler closeMeRequestCallback, Guid invokeId, bool showIdentificationArea, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndInit(IAsyncResult asyncResult);

        IAsyncResult BeginClose(ProgressCallback progress, AsyncCallback callback, object asyncState);

        FunctionResult EndClose(IAsyncResult asyncResult);

        object CreateControl();

        void ControlLoaded();
    }
}
