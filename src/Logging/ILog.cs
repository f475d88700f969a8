using System;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Logging
{
    /// <summary>
    /// A named logger
    /// </summary>
    internal interface ILog
    {
        /// <summary>
        /// Logs a trace message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Trace(string message);

        /// <summary>
        /// Logs an information message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Info(string message);

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        void Error(string message);

        /// <summary>
        /// Logs an error message with the exception that caused it.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        void ErrorException(string message, Exception exception);
    }
}
