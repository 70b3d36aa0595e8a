// Stand-in for the FDT standard's core types (namespace Fdt), written from the repo's callers.
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Fdt
{
    /// <summary>
    /// Progress reported by a DTM or by the frame.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ProgressInfo : FdtDatatype<ProgressInfo>
    {
        [DataMember]
        public int PercentComplete { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    public delegate void ProgressCallback(ProgressInfo progressInfo, object state);

    public delegate void ProgressCallback<T>(ProgressInfo progressInfo, T partialResult, object state);

    /// <summary>
    /// Standard application ids of DTM functions.
    /// </summary>
    public enum ApplicationId
    {
        OnlineParameter,
        OfflineParameter,
        Configuration,
        Diagnosis,
        Monitor,
        OnlineCompare,
        OfflineCompare,
        Function,
        GoOnline,
        GoOffline,
        AdjustSetValue,
        AssetManagement,
        AuditTrail,
        Force,
        RuntimeIdentification,
        RuntimeCalibration,
        RuntimeOperation,
        RuntimeNetworkManagement
    }

    /// <summary>
    /// Converts ids between Guid and the string form FDT XML documents use.
    /// </summary>
    public static class GuidConverter
    {
        public static string GuidToString(Guid guid)
        {
            return guid.ToString("D", CultureInfo.InvariantCulture);
        }

        public static Guid StringToGuid(string text)
        {
            return new Guid(text.Trim().Trim('{', '}'));
        }
    }

    /// <summary>
    /// Texts of the platform context.
    /// </summary>
    public static class PlatformContext
    {
        public static class Message
        {
            public const string SERIALIZE_METHOD_NOT_SUPPORTED = "The serialize method is not supported.";
            public const string PROJECT_WRITE_FILE_NOT_SUPPORTED = "Writing the project file is not supported.";
        }
    }
    public delegate void TransactionStartedEventHandler();

    public delegate void TransactionCommittedEventHandler(FdtList<Fdt.Frame.Storage.DataSubsetInfo> subsetsChanged);

    public delegate void TransactionClosedEventHandler();
    /// <summary>
    /// Base of the exceptions of the FDT interfaces.
    /// </summary>
    [Serializable]
    public class FdtException : Exception
    {
        public FdtException()
        {
        }

        public FdtException(string message)
            : base(message)
        {
        }

        public FdtException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtInvalidReferenceException : FdtException
    {
        public FdtInvalidReferenceException()
        {
        }

        public FdtInvalidReferenceException(string message)
            : base(message)
        {
        }

        public FdtInvalidReferenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtInvalidReferenceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtInvalidStateException : FdtException
    {
        public FdtInvalidStateException()
        {
        }

        public FdtInvalidStateException(string message)
            : base(message)
        {
        }

        public FdtInvalidStateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtInvalidStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtOperationFailedException : FdtException
    {
        public FdtOperationFailedException()
        {
        }

        public FdtOperationFailedException(string message)
            : base(message)
        {
        }

        public FdtOperationFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtOperationFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtDeviceTypeNotSupportedException : FdtException
    {
        public FdtDeviceTypeNotSupportedException()
        {
        }

        public FdtDeviceTypeNotSupportedException(string message)
            : base(message)
        {
        }

        public FdtDeviceTypeNotSupportedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtDeviceTypeNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtCommunicationErrorException : FdtException
    {
        public FdtCommunicationErrorException()
        {
        }

        public FdtCommunicationErrorException(string message)
            : base(message)
        {
        }

        public FdtCommunicationErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtCommunicationErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtConnectRefusedException : FdtException
    {
        public FdtConnectRefusedException()
        {
        }

        public FdtConnectRefusedException(string message)
            : base(message)
        {
        }

        public FdtConnectRefusedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtConnectRefusedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtInvalidUserPermissionsException : FdtException
    {
        public FdtInvalidUserPermissionsException()
        {
        }

        public FdtInvalidUserPermissionsException(string message)
            : base(message)
        {
        }

        public FdtInvalidUserPermissionsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtInvalidUserPermissionsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    public class FdtConnectionAbortedException : FdtException
    {
        public FdtConnectionAbortedException()
        {
        }

        public FdtConnectionAbortedException(string message)
            : base(message)
        {
        }

        public FdtConnectionAbortedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected FdtConnectionAbortedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
