using System;

namespace ZENNOMEX.ICentral.ApiConsumer.Client.Logging
{
    /// <summary>
    /// Creates loggers that write through <see cref="System.Diagnostics.Trace"/>
    /// </summary>
    internal static class LogProvider
    {
        /// <summary>
        /// Gets a logger named after <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type that logs.</typeparam>
        /// <returns>The logger</returns>
        public static ILog For<T>()
        {
            return new TraceLog(typeof(T).FullName);
        }

        private sealed class TraceLog : ILog
        {
            private readonly string name;

            public TraceLog(string name)
            {
                this.name = name;
            }

            public void Trace(string message) => Write("TRACE", message);

            public void Info(string message) => Write("INFO", message);

            public void Error(string message) => Write("ERROR", message);

            public void ErrorException(string message, Exception exception) => Write("ERROR", message + Environment.NewLine + exception);

            private void Write(string level, string message)
            {
                System.Diagnostics.Trace.WriteLine($"{level} {name}: {message}");
            }
        }
    }
}
