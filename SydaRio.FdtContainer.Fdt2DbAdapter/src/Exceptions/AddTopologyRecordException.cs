/*
 * Exception that TopologyTable2.Add throws when a record with the requested node ID is already
 * present; it carries nothing beyond DbAdapter2Exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class AddTopologyRecordException : DbAdapter2Exception
    {
            public AddTopologyRecordException()
        {
        }

            public AddTopologyRecordException(string message) : base(message)
        {
        }

            public AddTopologyRecordException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor that hands info and context to the base class.
        /// </summary>
        protected AddTopologyRecordException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
