/*
 * Adapter KeyNotFoundException, separate from the one in System.Collections.Generic;
 * TopologyTable2 raises it for an unknown node ID, keeping the original error as inner exception.
 */
using System;
using System.Runtime.Serialization;
using MelmeNix.Runtime.Callbacks.Exceptions;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions
{
    [Serializable()]
    public class KeyNotFoundException : DbAdapter2Exception
    {
            public KeyNotFoundException()
        {
        }

            public KeyNotFoundException(string message) : base(message)
        {
        }

            public KeyNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization entry point; passes info and context to DbAdapter2Exception.
        /// </summary>
        protected KeyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
    }
}
