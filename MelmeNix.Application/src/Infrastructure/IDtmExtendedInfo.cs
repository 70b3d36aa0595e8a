namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Extends IDtmInfo, so any extended info can also be used wherever IDtmInfo is expected.
    /// </summary>
    public interface IDtmExtendedInfo : IDtmInfo
    {
        /// <summary>
        /// Gets DTM Extended Info
        /// </summary>
        string ExtendedInfo { get; }

        /// <summary>
        /// Gets DTM executable file path
        /// </summary>
        string DtmExecutablePath { get; }

        /// <summary>
        /// Gets the Progid of the Dtm
        /// </summary>
        string DtmProgId { get; }
    }
}
