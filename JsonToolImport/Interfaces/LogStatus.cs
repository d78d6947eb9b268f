namespace JsonToolImport.Interfaces
{
    /// <summary>
    /// The states of a log: not started, writing, stopped.
    /// </summary>
    public enum LogStatus
    {
        ASLEEP,
        RUNNING,
        STOPPED
    }
}
