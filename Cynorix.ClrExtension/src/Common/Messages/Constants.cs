namespace Cynorix.ClrExtension.Common.Messages
{
    /// <summary>
    /// Custom window messages enabled by FDT 2.0
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The WM_USER constant definition.
        /// </summary>
        public const int WM_USER = 0x400;

        /// <summary>
        /// The WM_USER_GETEXTENT constant definition.
        /// </summary>
        public const int WM_USER_GETEXTENT = Constants.WM_USER + 1;

        /// <summary>
        /// The WM_USER_INITHOSTWND constant definition.
        /// </summary>
        public const int WM_USER_INITHOSTWND = Constants.WM_USER + 2;

        /// <summary>
        /// The WM_USER_TABBINGENDED constant definition.
        /// </summary>
        public const int WM_USER_TABBINGENDED = Constants.WM_USER + 3;
    }
}
