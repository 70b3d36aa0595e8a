/*
 * Exception raised when a server call fails after the connection check has passed.
 */
using System;

namespace lorveZa.Api.Exceptions {
    public class InvokeMethodException : LorveZaException {
        public InvokeMethodException() { }
        public InvokeMethodException(string message):base(message){}
        public InvokeMethodException(string message, Exception innerException):base(message, innerException){}
    }
}
