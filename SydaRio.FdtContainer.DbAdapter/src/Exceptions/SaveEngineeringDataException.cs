/*
 * Declares a serializable exception on top of DbAdapter2Exception with the usual constructor set.
 * ProjectItem.Open's DbAdapter2Exception handler and similar catches receive it too.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.DbAdapter.Exceptions
{
    [Serializable()]
    public class SaveEngineeringDataException : DbAdapter2Exception
    {
            public SaveEngineeringDataException()
        {
        }

            public SaveEngineeringDataException(string message) : base(message)
        {
        }

            public SaveEngineeringDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from a SerializationInfo when it is deserialized.
        /// </summary>
        protected SaveEngineeringDataException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
