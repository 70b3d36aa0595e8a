using System;

namespace lorveZa.Api.Exceptions {
    /// <summary>
    /// Raised when the session cannot log in to the lorveZa server or its token is no longer accepted.
    /// </summary>
    public class CannotConnectException : LorveZaException {
        public CannotConnectException() { }
        public CannotConnectException(string message):base(message){}
        public CannotConnectException(string message, Exception innerException):base(message, innerException){}
    }
}
