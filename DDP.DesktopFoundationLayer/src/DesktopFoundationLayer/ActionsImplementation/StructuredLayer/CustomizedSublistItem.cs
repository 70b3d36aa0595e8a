/*
 * A placeholder group item for a sub-list. As an IActionGroupItemImpl it is always visible and
 * enabled, and it supplies no icon, normal or disabled.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation.APILayer;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    /// <summary>
    /// This class is used as a placeholder for sub-lists in the toolbar
    /// </summary>
    public class CustomizedSublistItem : ActionGroupItem, IActionGroupItemImpl
    {
        /// <summary>
        /// The field is public and not readonly, so changing it changes SublistKey for every
        /// instance at once.
        /// </summary>
        public static string CUSTOM_SUBLIST_KEY = "CUSTOM_SUBLIST";

        public CustomizedSublistItem()
        {

        }

        public string SublistKey
        {
            get { return CUSTOM_SUBLIST_KEY; }
        }

        #region IActionGroupItemImpl Members

        bool IActionGroupItemImpl.Visible
        {
            get { return true; }
        }

        bool IActionGroupItemImpl.Enabled
        {
            get { return true; }
        }

        System.Drawing.Icon IActionGroupItemImpl.Icon
        {
            get { return null; }
        }

        System.Drawing.Icon IActionGroupItemImpl.DisabledIcon
        {
            get { return null; }
        }

        #endregion
    }
}
