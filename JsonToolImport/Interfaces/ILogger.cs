namespace JsonToolImport.Interfaces
{
    /// <summary>
    /// The log that a conversion writes to.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes an error message in the log.
        /// </summary>
        void LogError(string message);

        /// <summary>
        /// Writes a warning message in the log.
        /// </summary>
        void LogWarning(string message);

        /// <summary>
        /// Writes an information message in the log.
        /// </summary>
        void LogInformation(string message);

        /// <summary>
        /// Determines the status of the log.
        /// </summary>
        LogStatus GetLogStatus();

        /// <summary>
        /// Gets the filepath of the log.
        /// </summary>
        string GetFilePath();
    }
}
