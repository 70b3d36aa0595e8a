// Stand-in for the FDT standard's audit trail data contracts (namespace Fdt.Frame.AuditTrail), written from the repo's callers.
using System;
using System.Runtime.Serialization;

namespace Fdt.Frame.AuditTrail
{
    /// <summary>
    /// An audit trail event a DTM reports to the frame.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AuditTrailEvent : FdtDatatype<AuditTrailEvent>
    {
        public AuditTrailEvent()
        {
            Notifications = new FdtList<AuditTrailNotification>();
        }

        [DataMember]
        public Guid DtmId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsOnlineNotification { get; set; }

        [DataMember]
        public FdtList<AuditTrailNotification> Notifications { get; set; }
    }

    [Serializable]
    [DataContract]
    [KnownType(typeof(GeneralNotification))]
    [KnownType(typeof(ParameterChangeNotification))]
    [KnownType(typeof(FunctionStartNotification))]
    [KnownType(typeof(FunctionEndNotification))]
    [KnownType(typeof(AuditTrailUserNotification))]
    public abstract class AuditTrailNotification
    {
    }

    [Serializable]
    [DataContract]
    public class GeneralNotification : AuditTrailNotification
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string Descriptor { get; set; }
    }

    /// <summary>
    /// A parameter value as an audit trail records it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParameterValueInfo
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Descriptor { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Unit { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ParameterChangeNotification : AuditTrailNotification
    {
        [DataMember]
        public ParameterValueInfo BeforeChange { get; set; }

        [DataMember]
        public ParameterValueInfo AfterChange { get; set; }
    }

    [Serializable]
    [DataContract]
    public class FunctionStartNotification : AuditTrailNotification
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Descriptor { get; set; }
    }

    public enum FunctionExecutionResult
    {
    }

    [Serializable]
    [DataContract]
    public class FunctionEndNotification : AuditTrailNotification
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Descriptor { get; set; }

        [DataMember]
        public FunctionExecutionResult ExecutionResult { get; set; }

        [DataMember]
        public string FailureInfo { get; set; }
    }

    [Serializable]
    [DataContract]
    public class AuditTrailUserNotification : AuditTrailNotification
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public bool NeedsConfirmation { get; set; }
    }
}
