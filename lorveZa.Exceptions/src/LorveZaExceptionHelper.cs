/*
 * Maps error codes to exception types and back, so an exception can travel as a number and be
 * rebuilt from it. The static constructor fills both dictionaries once, by reflection over this
 * assembly, before any public method runs, and they are only read afterwards. For example,
 * GetErrorCode returns 2001 for DownloadLimitExceededException, and GetException(2001, msg) builds
 * a new one carrying msg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace lorveZa.Exceptions
{
    public class LorveZaExceptionHelper
    {
        private static readonly IDictionary<int, Type> _errorCodeToExceptionMapping = new Dictionary<int, Type>();
        private static readonly IDictionary<Type, int> _exceptionToErrorCodeMapping = new Dictionary<Type, int>();

        static LorveZaExceptionHelper()
        {
            CreateMapping();
        }

        /// <summary>
        /// Returns -1 for any type not in the map, including types that derive from
        /// LorveZaException only indirectly; a null type makes ContainsKey throw.
        /// </summary>
        public static int GetErrorCode(Type type)
        {
            if (_exceptionToErrorCodeMapping.ContainsKey(type))
            {
                return _exceptionToErrorCodeMapping[type];
            }

            return -1;
        }

        /// <summary>
        /// Returns null when the code is unknown, so callers must check before throwing the result.
        /// </summary>
        public static LorveZaException GetException(int errorCode, string message)
        {
            if (_errorCodeToExceptionMapping.ContainsKey(errorCode))
            {
                return CreateExceptionInstance(_errorCodeToExceptionMapping[errorCode], message);
            }

            return null;
        }

        /// <summary>
        /// Creates the exception instance.
        /// </summary>
        private static LorveZaException CreateExceptionInstance(Type type, string message)
        {
            // The mapped type needs a public constructor taking one string, or Activator throws.
            return (LorveZaException)Activator.CreateInstance(type, message);
        }

        /// <summary>
        /// Creates the mapping between the LorveZaExceptions and the ErrorCodeAttribute
        /// </summary>
        private static void CreateMapping()
        {
            // Only types in this assembly whose direct base is LorveZaException are scanned.
            List<Type> lorveZaExceptionTypes = Assembly.GetExecutingAssembly().GetTypes()
                                                       .Where(type => type.BaseType == typeof (LorveZaException))
                                                       .ToList();

            lorveZaExceptionTypes.ForEach(type =>
                                          {
                                              // Inherited attributes are ignored, so each class
                                              // must carry its own ErrorCode.
                                              ErrorCodeAttribute errorCode = type.GetCustomAttribute<ErrorCodeAttribute>(false);
                                              if (errorCode != null)
                                              {
                                                  if (!_exceptionToErrorCodeMapping.ContainsKey(type))
                                                  {
                                                      _exceptionToErrorCodeMapping.Add(type, errorCode.Code);
                                                  }

                                                  // When two types share a code, the one met first
                                                  // keeps the code-to-type entry, while both still map
                                                  // to that code.
                                                  if (!_errorCodeToExceptionMapping.ContainsKey(errorCode.Code))
                                                  {
                                                      _errorCodeToExceptionMapping.Add(errorCode.Code, type);
                                                  }
                                              }
                                          });
        }
    }
}
