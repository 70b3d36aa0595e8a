using System;

namespace lorveZa.Exceptions
{
    /// <summary>
    /// A LorveZaException that carries an error code of the caller's own code type.
    /// </summary>
    public class LorveZaException<TErrorCode> : LorveZaException
    {
        private readonly TErrorCode _errorCode;

        public LorveZaException(TErrorCode errorCode)
        {
            _errorCode = errorCode;
        }

        public LorveZaException(TErrorCode errorCode, string message) : base(message)
        {
            _errorCode = errorCode;
        }

        public LorveZaException(TErrorCode errorCode, string message, Exception innerException) : base(message, innerException)
        {
            _errorCode = errorCode;
        }

        public TErrorCode ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
