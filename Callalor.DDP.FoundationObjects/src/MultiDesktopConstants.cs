/*
 * Holds shared constant values for multiple desktops; no instance state is kept.
 */
namespace Callalor.DDP.FoundationObjects
{
    public class MultiDesktopConstants
    {
        #region "Constructor"

        public MultiDesktopConstants ( )
        {
        }

        #endregion

        /// <summary>
        /// A string "0", not a number, so comparisons must use the string form.
        /// </summary>
        public static readonly string DefaultDesktopId = "0";
    }
}
