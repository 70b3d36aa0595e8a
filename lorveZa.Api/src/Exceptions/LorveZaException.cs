/*
 * Framework-level exception that always passes ExceptionErrorCode.FrameworkError to its generic
 * base, so subclasses such as InvokeMethodException carry that code.
 */
using System;
using lorveZa.Exceptions;

namespace lorveZa.Api.Exceptions {
    public class LorveZaException : LorveZaException<ExceptionErrorCode> {
       public LorveZaException() : base(ExceptionErrorCode.FrameworkError){ }
       public LorveZaException(string message) : base(ExceptionErrorCode.FrameworkError, message){ }
       public LorveZaException(string message, Exception innerException) : base(ExceptionErrorCode.FrameworkError, message, innerException){ }
    }
}
