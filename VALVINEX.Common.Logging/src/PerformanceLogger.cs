/*
 * Times an operation from construction to Dispose, logging a "Started" entry through Logger.Log
 * when built and a "Completed" entry with the elapsed TimeSpan when disposed, so it suits a using
 * block.
 */
using System;
using System.Diagnostics;

namespace VALVINEX.Common.Logging
{
    public class PerformanceLogger : IDisposable
    {
        private string operationName;
        private readonly Stopwatch timer;
        private readonly LogLevel logLevel;
        private const string Start = "{0} Started";
        private const string Complete = "{0} Completed: {1}";

        /// <exception cref="ArgumentNullException"><paramref name="operationName"/> is a null reference.</exception>
        public PerformanceLogger(string operationName, LogLevel logLevel)
        {
            this.operationName = operationName ?? throw new ArgumentNullException(nameof(operationName));
            this.logLevel = logLevel;

            timer = new Stopwatch();
            // The start entry is written before the stopwatch starts, so its logging time is not
            // counted.
            Logger.Log(logLevel, Start, operationName);
            timer.Start();
        }

        /// <exception cref="ArgumentNullException"><paramref name="operationName"/> is a null reference.</exception>
        public PerformanceLogger(string operationName) : this(operationName, LogLevel.Perfomance)
        {
        }

        /// <summary>
        /// The timer keeps running, so the completion entry reports time since construction under
        /// the latest name.
        /// </summary>
        public void SetNewOperationDesc(string newOperationName)
        {
            operationName = newOperationName;
            Logger.Log(logLevel, Start, operationName);
        }

        /// <summary>
        /// Each call logs another completion entry.
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
            Logger.Log(logLevel, Complete, operationName, timer.Elapsed);
        }
    }
}
