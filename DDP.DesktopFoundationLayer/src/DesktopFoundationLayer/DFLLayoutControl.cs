using System;

namespace Callalor.DDP.DesktopFoundationLayer
{
    /// <summary>
    /// The layout settings of the desktop's bars. Resetting the usage data of the menus (which
    /// items the menus show first) is announced to every layout manager through ResetUsageData.
    /// </summary>
    public class DFLLayoutControl
    {
        /// <summary>
        /// Raised when the user resets the usage data of the menus.
        /// </summary>
        public static event EventHandler ResetUsageData;

        /// <summary>
        /// Resets the usage data of the menus.
        /// </summary>
        public static void OnResetUsageData()
        {
            if (ResetUsageData != null)
            {
                ResetUsageData(null, EventArgs.Empty);
            }
        }
    }
}
