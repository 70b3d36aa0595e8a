using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Application.Infrastructure.Extension;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// Utility class for throwing catchable exceptions
    /// from <see cref="ArgumentException">ArgumentException</see> and
    /// derived-from Exceptions.
    /// </summary>
    public static class Throws
    {
        /// <summary>
        /// Throws an Argument Null Exception when the specified
        /// object is null.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName, "The argument cannot be null.");
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified
        /// object is null or an empty string.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrEmpty(string argument, string argumentName)
        {
            // Null and empty are told apart so a caller gets ArgumentNullException for null and
            // ArgumentException for "".
            if (String.IsNullOrEmpty(argument))
            {
                if (argument == null)
                {
                    throw new ArgumentNullException(argumentName, "The argument cannot be null.");
                }
                else
                {
                    throw new ArgumentException("The argument cannot be the empty string.", argumentName);
                }
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified
        /// object is null or a string of all whitespace.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrWhiteSpace(string argument, string argumentName)
        {
            // A whitespace-only string such as "   " takes the else branch and gets
            // ArgumentException, the same as "".
            if (string.IsNullOrWhiteSpace(argument))
            {
                if (argument == null)
                {
                    throw new ArgumentNullException(argumentName, "The argument cannot be null.");
                }
                else
                {
                    throw new ArgumentException("The argument cannot be the empty string.", argumentName);
                }
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified
        /// object is null or an empty string.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrEmpty(Guid argument, string argumentName)
        {
            // A Guid can never be null, so only Guid.Empty is rejected here.
            if (argument == Guid.Empty)
            {
                throw new ArgumentException("The argument cannot be the empty GUID.", argumentName);
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified
        /// IEnumerable is null or empty.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrEmpty<T>(IEnumerable<T> argument, string argumentName)
        {
            // Null is checked before Any() so a null argument gets ArgumentNullException instead
            // of the exception Any() throws.
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName, "The argument cannot be null.");
            }

            // Any() enumerates the sequence up to its first element, so a lazy source runs here.
            if (!argument.Any())
            {
                throw new ArgumentException("The argument cannot be an empty collection or list.", argumentName);
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified integer
        /// value is not greater than zero.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfLessThanOrEqualZero(int argument, string argumentName)
        {
            // Zero is rejected as well as negatives; 1 is the smallest accepted value.
            if (argument <= 0)
            {
                throw new ArgumentOutOfRangeException(argumentName, argument, "The argument must be greater than 0 (zero).");
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified IEnumerable is null
        /// or any of its values are null.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrContainsNull<T>(IEnumerable<T> argument, string argumentName)
        {
            // The null check must come first, because the Any() below would throw on a null
            // sequence.
            IfNull(argument, argumentName);

            // For a value-type T, value == null is always false, so only reference or nullable
            // elements can fail this check. An empty collection passes.
            if (argument.Any(value => value == null))
            {
                throw new ArgumentException("{0} contains null.".FormatWith(argumentName), argumentName);
            }
        }
        

        /// <summary>
        /// Throws an Argument Exception when the specified IEnumerable is null
        /// or any of its values are Guid.Empty.
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrContainsNullOrEmpty(IEnumerable<Guid> argument, string argumentName)
        {
            IfNull(argument, argumentName);

            // An empty collection passes. The scan stops at the first Guid.Empty.
            if (argument.Any(value => value == Guid.Empty))
            {
                throw new ArgumentException("{0} contains empty Guid.".FormatWith(argumentName), argumentName);
            }
        }

        /// <summary>
        /// Throws an Argument Exception when the specified IEnumerable is null
        /// or any of its values are (null or empty).
        /// </summary>
        /// <param name="argument">The argument to test.</param>
        /// <param name="argumentName">The argument's name.</param>
        public static void IfNullOrContainsNullOrEmpty(IEnumerable<string> argument, string argumentName)
        {
            IfNull(argument, argumentName);

            // String.IsNullOrEmpty rejects both null and "" elements with the same message.
            // Whitespace-only elements pass, and an empty collection passes.
            if (argument.Any(String.IsNullOrEmpty))
            {
                throw new ArgumentException("{0} contains empty string.".FormatWith(argumentName), argumentName);
            }
        }

    }
}
