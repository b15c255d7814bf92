using System;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Exception thrown by the MATLAB install service and the MATLAB query
    /// </summary>
    [Serializable]
    public class InstallServiceException : Exception
    {
        /// <summary>
        /// Creates an exception with the specified message
        /// </summary>
        /// <param name="message">The message of the exception</param>
        public InstallServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates an exception with the specified message and the exception that caused it
        /// </summary>
        /// <param name="message">The message of the exception</param>
        /// <param name="innerException">The exception that caused this exception</param>
        public InstallServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
