/*
 * Defines the runtime's exception types on top of RuntimeFrameException. The overloads that take
 * an ILoggingAspectProvider log the message while the exception is being constructed. DTMException
 * adds the id of the DTM instance and writes it into serialization data under the key "DTMID". The
 * subclasses only pass their constructors through, so the kind of failure is told apart by type
 * alone. Each type keeps a protected serialization constructor because constructors are not
 * inherited and the runtime serialization machinery looks for that signature on the concrete type.
 */
using System;
using System.Runtime.Serialization;
using SydaRio.BinarySerialization;

namespace MelmeNix.Runtime.Exceptions
{
    /// <summary>
    /// Base of the runtime's errors. The logging aspect, when given, gets the message logged.
    /// </summary>
    [Serializable]
    public class RuntimeFrameException : Exception
    {
        public RuntimeFrameException ()
        {
        }

        public RuntimeFrameException (string message)
            : base (message)
        {
        }

        public RuntimeFrameException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        /// <summary>
        /// Passes a null inner exception to the logging overload, so it logs the same way the
        /// three-argument form does.
        /// </summary>
        public RuntimeFrameException (ILoggingAspectProvider loggingAspect, string message)
            : this (loggingAspect, message, null)
        {
        }

        /// <summary>
        /// The message is logged as soon as the exception object is created, even if it is never
        /// thrown. A null aspect skips logging, and only the message is logged, not the inner
        /// exception.
        /// </summary>
        public RuntimeFrameException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (message, innerException)
        {
            if (loggingAspect != null)
            {
                loggingAspect.Log (message);
            }
        }

        /// <summary>
        /// Restores the base Exception state from serialization data and adds no fields of its own.
        /// </summary>
        protected RuntimeFrameException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// An error of one DTM instance.
    /// </summary>
    [Serializable]
    public class DTMException : RuntimeFrameException
    {
        /// <summary>
        /// This type has no logging-aspect overload, so DTM errors never log on construction.
        /// </summary>
        public DTMException (string dtmId, string message)
            : this (dtmId, message, null)
        {
        }

        /// <summary>
        /// The inner exception goes to the base, while the DTM id is kept in DTMID for handlers and
        /// for serialization.
        /// </summary>
        public DTMException (string dtmId, string message, Exception innerException)
            : base (message, innerException)
        {
            this.DTMID = dtmId;
        }

        protected DTMException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
            // Reads the key that GetObjectData writes, so the two names must stay identical or the
            // id is lost or the read fails.
            this.DTMID = info.GetString ("DTMID");
        }

        public string DTMID { get; private set; }

        /// <summary>
        /// The base data is written first and DTMID is added after it. Subclasses inherit this
        /// method and add no fields.
        /// </summary>
        public override void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData (info, context);
            info.AddValue ("DTMID", this.DTMID);
        }
    }

    /// <summary>
    /// Differs from DTMException by type only and adds no data. It relies on DTMException to store
    /// and serialize DTMID, as do the other DTM-specific types that follow.
    /// </summary>
    [Serializable]
    public class DTMOnlineRequestException : DTMException
    {
        public DTMOnlineRequestException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMOnlineRequestException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        /// <summary>
        /// This protected constructor must exist on every serializable subclass, since the base one
        /// is not inherited. Without it, deserializing this type fails.
        /// </summary>
        protected DTMOnlineRequestException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMOfflineRequestException : DTMException
    {
        public DTMOfflineRequestException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMOfflineRequestException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMOfflineRequestException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMScanRequestException : DTMException
    {
        public DTMScanRequestException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMScanRequestException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMScanRequestException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMFunctionNotSupportedException : DTMException
    {
        public DTMFunctionNotSupportedException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMFunctionNotSupportedException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMFunctionNotSupportedException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMNotInstalledException : DTMException
    {
        public DTMNotInstalledException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMNotInstalledException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMNotInstalledException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMDisposeException : DTMException
    {
        public DTMDisposeException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMDisposeException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMDisposeException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    [Serializable]
    public class DTMActiveXDisposeException : DTMException
    {
        public DTMActiveXDisposeException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public DTMActiveXDisposeException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected DTMActiveXDisposeException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Like the other DTM types, it carries only a DTM id and a message, and its constructors
    /// cannot log through an aspect.
    /// </summary>
    [Serializable]
    public class InvalidDTMStateException : DTMException
    {
        public InvalidDTMStateException (string dtmId, string message)
            : base (dtmId, message)
        {
        }

        public InvalidDTMStateException (string dtmId, string message, Exception innerException)
            : base (dtmId, message, innerException)
        {
        }

        protected InvalidDTMStateException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Repeats the full RuntimeFrameException constructor set, including the two overloads that log
    /// the message through an aspect.
    /// </summary>
    [Serializable]
    public class EnvironmentBrokenException : RuntimeFrameException
    {
        public EnvironmentBrokenException ()
        {
        }

        public EnvironmentBrokenException (string message)
            : base (message)
        {
        }

        public EnvironmentBrokenException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public EnvironmentBrokenException (ILoggingAspectProvider loggingAspect, string message)
            : base (loggingAspect, message)
        {
        }

        public EnvironmentBrokenException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (loggingAspect, message, innerException)
        {
        }

        protected EnvironmentBrokenException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Offers the same constructors as the base, so topology validation can raise it with or
    /// without logging.
    /// </summary>
    [Serializable]
    public class TopologyValidateException : RuntimeFrameException
    {
        public TopologyValidateException ()
        {
        }

        public TopologyValidateException (string message)
            : base (message)
        {
        }

        public TopologyValidateException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public TopologyValidateException (ILoggingAspectProvider loggingAspect, string message)
            : base (loggingAspect, message)
        {
        }

        public TopologyValidateException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (loggingAspect, message, innerException)
        {
        }

        protected TopologyValidateException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Offers the same constructors as the base. Only the aspect overloads log on creation.
    /// </summary>
    [Serializable]
    public class FdtVersionDisabledException : RuntimeFrameException
    {
        public FdtVersionDisabledException ()
        {
        }

        public FdtVersionDisabledException (string message)
            : base (message)
        {
        }

        public FdtVersionDisabledException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public FdtVersionDisabledException (ILoggingAspectProvider loggingAspect, string message)
            : base (loggingAspect, message)
        {
        }

        public FdtVersionDisabledException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (loggingAspect, message, innerException)
        {
        }

        protected FdtVersionDisabledException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Adds nothing to the base type apart from its name, and passes all constructor arguments
    /// through unchanged.
    /// </summary>
    [Serializable]
    public class EngineeringDataReadException : RuntimeFrameException
    {
        public EngineeringDataReadException ()
        {
        }

        public EngineeringDataReadException (string message)
            : base (message)
        {
        }

        public EngineeringDataReadException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public EngineeringDataReadException (ILoggingAspectProvider loggingAspect, string message)
            : base (loggingAspect, message)
        {
        }

        public EngineeringDataReadException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (loggingAspect, message, innerException)
        {
        }

        protected EngineeringDataReadException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Adds nothing beyond the base. The aspect overloads log the message once, on construction.
    /// </summary>
    [Serializable]
    public class DBAdapterRecordReadException : RuntimeFrameException
    {
        public DBAdapterRecordReadException ()
        {
        }

        public DBAdapterRecordReadException (string message)
            : base (message)
        {
        }

        public DBAdapterRecordReadException (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        public DBAdapterRecordReadException (ILoggingAspectProvider loggingAspect, string message)
            : base (loggingAspect, message)
        {
        }

        public DBAdapterRecordReadException (ILoggingAspectProvider loggingAspect, string message, Exception innerException)
            : base (loggingAspect, message, innerException)
        {
        }

        protected DBAdapterRecordReadException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// An error of the FDT interoperability layer, raised by the adapter in <paramref name="source"/>.
    /// </summary>
    [Serializable]
    public class FdtInteropException : RuntimeFrameException
    {
        /// <summary>
        /// Delegates with a null inner exception, so it follows the same logging rule as the
        /// three-argument form.
        /// </summary>
        public FdtInteropException (object source, string message)
            : this (source, message, null)
        {
        }

        /// <summary>
        /// The source is tested with "as". If it does not implement ILoggingAspectProvider, or is
        /// null, the base gets null and nothing is logged. The source itself is not stored in the
        /// exception.
        /// </summary>
        public FdtInteropException (object source, string message, Exception innerException)
            : base (source as ILoggingAspectProvider, message, innerException)
        {
        }

        /// <summary>
        /// Only base Exception state is restored, because the source object was never kept.
        /// </summary>
        protected FdtInteropException (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }
}
