namespace SydaRio.BinarySerialization
{
    /// <summary>
    /// Gives the logging aspect an exception of the runtime reports itself to.
    /// </summary>
    public interface ILoggingAspectProvider
    {
        /// <summary>
        /// Writes the message to the log.
        /// </summary>
        void Log (string message);
    }
}
