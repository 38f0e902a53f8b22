using System;

namespace VALVINEX.Common.Logging
{
    /// <summary>
    /// Определяет информацию о важности сообщений, записываемых в лог.
    /// </summary>
    [Serializable]
    public enum LogLevel
    {
        /// <summary>
        /// Debugging message.
        /// </summary>
        Debug = 0,

        /// <summary>
        /// Information about normal system events.
        /// </summary>
        Info = 1,

        /// <summary>
        /// Warning about abnormal or unexpected system events.
        /// Such events doesn't interrupt normal system operation.
        /// </summary>
        Warn = 2,

        /// <summary>
        /// Same level as <see cref="Warn"/>, under the name other libraries use.
        /// </summary>
        Warning = Warn,

        /// <summary>
        /// Error message, normal system operation was interrupted while handling such event.
        /// But system could work further with deteriorated system performance.
        /// </summary>
        Error = 3,

        /// <summary>
        /// Same level as <see cref="Error"/>, under the name other libraries use.
        /// </summary>
        ERROR = Error,

        /// <summary>
        /// Fatal message.
        /// Level is used for a very critical errors when system exit unexpectedly.
        /// </summary>
        Fatal = 4,

        /// <summary>
        /// Perfomance message.
        /// </summary>
        Perfomance = 5,

        /// <summary>
        /// Debug Performance message.
        /// </summary>
        DebugPerfomance = 6,

        /// <summary>
        /// Operation message.
        /// </summary>
        Operation = 7,
    }
}
