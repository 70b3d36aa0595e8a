/*
 * Defines a serializable base exception for errors a database adapter reports, and three
 * subclasses for project states: already existing, not existing and not closed. Callers can catch
 * either the base or a specific case.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeNix.Runtime.Callbacks.Exceptions
{
    /// <summary>
    /// Base of the errors a DB adapter reports to the runtime.
    /// </summary>
    [Serializable]
    public class DbAdapter2Exception : Exception
    {
        public DbAdapter2Exception ()
        {
        }

        public DbAdapter2Exception (string message)
            : base (message)
        {
        }

        public DbAdapter2Exception (string message, Exception innerException)
            : base (message, innerException)
        {
        }

        /// <summary>
        /// Restores the exception's state when it is deserialized.
        /// </summary>
        protected DbAdapter2Exception (SerializationInfo info, StreamingContext context)
            : base (info, context)
        {
        }
    }

    /// <summary>
    /// Signals that a project to be created already exists. It offers only the constructors that
    /// take a message.
    /// </summary>
    [Serializable]
    public class ProjectAlreadyExistException : DbAdapter2Exception
    {
        public ProjectAlreadyExistException (string message)
            : base (message)
        {
        }

        public ProjectAlreadyExistException (string message, Exception innerException)
            : base (message, innerException)
        {
        }
    }

    /// <summary>
    /// Signals that a requested project does not exist.
    /// </summary>
    [Serializable]
    public class ProjectNotExistException : DbAdapter2Exception
    {
        public ProjectNotExistException (string message)
            : base (message)
        {
        }

        public ProjectNotExistException (string message, Exception innerException)
            : base (message, innerException)
        {
        }
    }

    /// <summary>
    /// Signals that a project is still open when it must be closed.
    /// </summary>
    [Serializable]
    public class ProjectNotClosedException : DbAdapter2Exception
    {
        public ProjectNotClosedException (string message)
            : base (message)
        {
        }

        public ProjectNotClosedException (string message, Exception innerException)
            : base (message, innerException)
        {
        }
    }
}
