/*
 * Exception that TopologyTable2.Remove throws when no record exists for the given node ID; a thin
 * DbAdapter2Exception subclass.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class RemoveTopologyRecordException : DbAdapter2Exception
    {
            public RemoveTopologyRecordException()
        {
        }

            public RemoveTopologyRecordException(string message) : base(message)
        {
        }

            public RemoveTopologyRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores a serialized instance by passing info and context to the base class.
        /// </summary>
        protected RemoveTopologyRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
