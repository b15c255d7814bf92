/*
 * Declares the session manager core's exception type; its three constructors pass their arguments
 * straight to the matching Exception constructors.
 */
using System;

namespace torneTec.SessionManagerInterfaces.Exceptions
{
    /// <summary>
    /// Exception that encapsulates all exceptions that are thrown by the
    /// session manager core.
    /// </summary>
    public class SessionManagerException : Exception
    {
        public SessionManagerException()
        {
        }

        public SessionManagerException(string message)
            :
            base(message)
        {
        }

        /// <summary>
        /// The wrapped exception stays reachable through InnerException, with its own stack trace.
        /// </summary>
        public SessionManagerException(string message, Exception innerException)
            :
            base(message, innerException)
        {
        }
    }
}
