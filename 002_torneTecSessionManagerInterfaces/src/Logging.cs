/*
 * Defines the session manager log. ILogging records info, error, exception and user-response
 * entries as ILogItem objects and writes them to LogFilePath or to another path. Timestamp is a
 * string, and Save and SaveAs report their outcome through a bool result.
 */
using System;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// A single entry of the log.
    /// </summary>
    public interface ILogItem
    {
        string Timestamp { get; }

        bool Error { get; }

        string Message { get; }

        string UserResponse { get; }

        string ExceptionInfo { get; }
    }

    /// <summary>
    /// Logging of the session manager.
    /// </summary>
    public interface ILogging
    {
        bool Enabled { get; set; }

        IEnumerable<ILogItem> LogItems { get; }

        string LogFilePath { get; }

        bool Save();

        bool SaveAs(string path);

        void LogException(bool error, string message, Exception ex);

        void LogInfo(string message);

        void LogError(string message);

        void LogUserResponse(string message, bool error, string userResponse);
    }
}
