namespace MelmeNix.Application.FoundationObjects.Service
{
    /// <summary>
    /// Indicate whether a file can be continuously accessed.
    /// It is used to avoid the queries when both of the above types exist in a composite element.
    /// </summary>
    public enum OpenFileAccessType
    {
        /// <summary>
        /// Zero is the default, so an unset value means no access handling is done.
        /// </summary>
        DoNothing = 0,

        ReadOnly,

        ReadAndWrite,
    }
}
