using JsonToolImport.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ClientHook
{
    /// <summary>
    /// This logger handles logging both during exports, and importings.
    /// </summary>
    public class MyLogger : ILogger
    {
        private string filePath;
        /// <summary>
        /// Moves ASLEEP to RUNNING to STOPPED; there is no path back to ASLEEP, so one instance
        /// logs one job only.
        /// </summary>
        LogStatus status;
        private DateTime? StartTime { get; set; }

        private DateTime? EndTime { get; set; }

        public MyLogger()
        {
            StartTime = null;
            EndTime = null;
            this.status = LogStatus.ASLEEP;
            filePath = "";
        }

        /// <summary>
        /// Starts the logger which writes all logs to a file.
        /// </summary>
        /// <param name="filepath">File to store the log</param>
        /// <exception cref="ArgumentException">Log could not be opened.</exception>
        /// <exception cref="InvalidOperationException">Logger already started.</exception>
        public void StartLogger(string filepath)
        {
            // A second start would clear the listeners of the running log, so any state but ASLEEP
            // is rejected, including STOPPED.
            if (this.status != LogStatus.ASLEEP)
            {
                throw new InvalidOperationException("Logger has already been started.");
            }

            // Set up trace listeners
            Trace.AutoFlush = true;
            Trace.IndentSize = 4;
            // Trace listeners are process-wide, so this also drops any listener that other code
            // registered.
            Trace.Listeners.Clear();

            // The listener is created outside the try, so a bad path that throws here leaves the
            // listeners already cleared and the state ASLEEP.
            TextWriterTraceListener writer = new TextWriterTraceListener(filepath);
            try
            {
                Trace.Listeners.Add(writer);
                Trace.TraceInformation("Started job at: " + DateTime.Now.ToString(CultureInfo.CurrentCulture));
            }
            catch (ArgumentException)
            {
                // Undo the half-done start so a later StartLogger call finds no stale listener.
                Trace.Listeners.Remove(writer);
                StartTime = null;
                throw new ArgumentException("Invalid file path given.");
            }

            // Status changes only after the first line was written, so a failed start leaves the
            // logger ASLEEP.
            filePath = filepath;
            StartTime = DateTime.Now;
            status = LogStatus.RUNNING;
        }

        /// <summary>
        /// Writes an error message in the log.
        /// </summary>
        /// <param name="message">Error message to be displayed</param>
        public void LogError(string message)
        {
            // Only ASLEEP is rejected; after StopLogger the listeners are gone, so the write
            // reaches no file and does not throw.
            EnsureStarted();
            // Writing in standard format so easy to identify when new event starts.
            Trace.TraceError(String.Format("{0} Error: {1}", System.DateTime.Now, message));
        }

        /// <summary>
        /// Writes an warning message in the log.
        /// </summary>
        /// <param name="message">Warning message</param>
        public void LogWarning(string message)
        {
            EnsureStarted();
            Trace.TraceWarning(String.Format("{0} Warning: {1}", System.DateTime.Now, message));
        }

        /// <summary>
        /// Writes an information message in the log.
        /// </summary>
        /// <param name="message">Information string to be displayed</param>
        public void LogInformation(string message)
        {
            EnsureStarted();
            Trace.TraceInformation(String.Format("{0} Info: {1}", System.DateTime.Now, message));
        }

        /// <summary>
        /// Stops logging to the file.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown if trying to stop log that hasnt been started.</exception>
        public void StopLogger()
        {
            // Rejects ASLEEP first, so stopping an unstarted logger and stopping twice both throw
            // InvalidOperationException, with different messages.
            EnsureStarted();

            // Already stopped.
            if (this.status == LogStatus.STOPPED) throw new InvalidOperationException("Logger has already been stopped.");

            EndTime = DateTime.Now;

            status = LogStatus.STOPPED;

            // Both times are set once running, so GetValueOrDefault never falls back here; e.g. a
            // 10:00:00 start and 10:02:30 end give 00:02:30.
            TimeSpan duration = EndTime.GetValueOrDefault() - StartTime.GetValueOrDefault();

            Trace.TraceInformation(String.Format("Ended job: {0}", EndTime));

            Trace.TraceInformation(String.Format("Total time for job: {0}", duration));
            // Closing the process-wide Trace before its listeners are cleared releases the log
            // file.
            Trace.Close();
            Trace.Listeners.Clear();
        }

        /// <summary>
        /// Determines the status of the log.
        /// </summary>
        // <returns>status of log</returns>
        public LogStatus GetLogStatus()
        {
            return status;
        }

        /// <summary>
        /// Gets the filepath of the log.
        /// </summary>
        /// <returns>Filepath in a string</returns>
        public string GetFilePath()
        {
            // Empty until StartLogger succeeds.
            return filePath;
        }

        /// <summary>
        /// Helper function to ensure log hasnt already been stopped when writing.
        /// </summary>
        /// <exception cref="InvalidOperationException">Exception thrown if log isnt running.</exception>
        private void EnsureStarted()
        {
            if (this.status==LogStatus.ASLEEP) throw new InvalidOperationException("Logger has not been started yet.");
        }
    }
}
