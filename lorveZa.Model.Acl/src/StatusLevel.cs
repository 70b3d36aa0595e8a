namespace lorveZa.Model.Acl
{
    /// <summary>
    /// Defines a boolean flag for status queue
    /// </summary>
    public enum StatusLevel
    {
        /// <summary>
        /// the status queue is not finished yet(initial flag)
        /// </summary>
        PendedStatus,

        /// <summary>
        /// the current status queque is finished
        /// </summary>
        FinishedStatus
    };
}
