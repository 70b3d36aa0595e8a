namespace MelmeNix.Application.Model
{
    /// <summary>
    /// The log settings as the options dialog shows and stores them.
    /// </summary>
    public class LogModel
    {
        public bool IsEnableLogging { get; set; }

        public bool IsWriteErrorLogMessage { get; set; }

        public bool IsWriteFdtMonitorMessage { get; set; }

        public string Location { get; set; }
    }
}
