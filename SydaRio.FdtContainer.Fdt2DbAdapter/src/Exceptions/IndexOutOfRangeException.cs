/*
 * Adapter exception with the same name as System.IndexOutOfRangeException; TopologyTable2 throws
 * it for a bad position, so code importing both namespaces must qualify it.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class IndexOutOfRangeException : DbAdapter2Exception
    {
            public IndexOutOfRangeException()
        {
        }

            public IndexOutOfRangeException(string message) : base(message)
        {
        }

            public IndexOutOfRangeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization constructor forwarding to the base.
        /// </summary>
        protected IndexOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
