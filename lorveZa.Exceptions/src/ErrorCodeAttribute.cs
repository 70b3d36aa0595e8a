/*
 * Attribute set on an exception class to give it a numeric error code, which
 * LorveZaExceptionHelper reads.
 */
using System;

namespace lorveZa.Exceptions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ErrorCodeAttribute : Attribute
    {
        private readonly int _code;

        public ErrorCodeAttribute(int code)
        {
            _code = code;
        }

        public int Code
        {
            get { return _code; }
        }
    }
}
