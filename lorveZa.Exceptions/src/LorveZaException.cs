/*
 * Base of the lorveZa exceptions, deriving from ApplicationException and marked serializable; the
 * helper maps only its direct subclasses, and its constructors forward unchanged to the base.
 */
using System;
using System.Runtime.Serialization;

namespace lorveZa.Exceptions
{
    [Serializable]
    public class LorveZaException : ApplicationException
    {
        public LorveZaException()
        {
            
        }

        public LorveZaException(string message) : base(message)
        {
            
        }

        public LorveZaException(string message, Exception innerException) : base(message, innerException)
        {
            
        }

        protected LorveZaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            
        }
    }
}
