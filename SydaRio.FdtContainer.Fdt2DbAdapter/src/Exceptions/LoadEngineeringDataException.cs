/*
 * Exception type for a failure while loading engineering data, forwarding each constructor to
 * DbAdapter2Exception without adding members.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class LoadEngineeringDataException : DbAdapter2Exception
    {
            public LoadEngineeringDataException()
        {
        }

            public LoadEngineeringDataException(string message) : base(message)
        {
        }

            public LoadEngineeringDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor; protected, so only the formatter and subclasses use it.
        /// </summary>
        protected LoadEngineeringDataException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
