/*
 * Keeps a GUI item's normal and disabled icons in line with its model and pushes them to the
 * control as 16x16 bitmaps. Refresh asks UpdateWrappers whether either icon changed; only then
 * does it write the images. Temporary end user items take their icon from the registered action
 * keyed by CustomizedItemForAction, and other items take both icons from their group item. The two
 * wrappers persist between calls so later refreshes can detect changes.
 */
using System;
using DevComponents.DotNetBar;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.BarImplementation.APILayer;
using System.Drawing;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// Provides methods to initialize and refresh the menu item's icon
    /// </summary>
    internal class IconHelper
    {
        internal static Size PREFFERED_SIZE = new Size(16, 16);

        #region fields

        private readonly IGuiItem _guiObject;
        private IconWrapper _icon;
        private IconWrapper _disabledIcon;

        #endregion

        #region constructors

        internal IconHelper(IGuiItem guiObject)
        {
            if (guiObject == null)
            {
                throw new ArgumentNullException("guiObject");
            }

            _guiObject = guiObject;

            // Empty wrappers let UpdateWrappers compare WrappedIcon without null checks; the first
            // Refresh that sees a group icon then counts as a change.
            _icon = new IconWrapper(null);
            _disabledIcon = new IconWrapper(null);
        }

        #endregion

        #region methods

        internal void Refresh()
        {
            if (UpdateWrappers())
            {
                SetImage(_icon.ToBitmap(PREFFERED_SIZE));
                // Without a separate disabled icon, a grayed copy of the normal icon is drawn
                // instead.
                if (_disabledIcon.WrappedIcon == null)
                {
                    SetDisabledImage(_icon.ToDisabledBitmap(PREFFERED_SIZE));
                }
                else
                {
                    SetDisabledImage(_disabledIcon.ToBitmap(PREFFERED_SIZE));
                }
            }
        }

        private void SetImage(Image image)
        {
            // Other IGuiItem types get no image.
            if (_guiObject is ButtonItem)
            {
                ((ButtonItem)(_guiObject)).Image = image;
            }
        }

        private void SetDisabledImage(Image image)
        {
            if (_guiObject is ButtonItem)
            {
                ((ButtonItem)(_guiObject)).DisabledImage = image;
            }
        }

        private bool UpdateWrappers()
        {
            // check for temporary end user item
            if (((BaseItem)_guiObject).Name.StartsWith(BarGUIManager.TEMP_ITEM_ID) 
                && RegisteredActions.GetInstance().Actions.ContainsKey(_guiObject.CustomizedItemForAction))
            {
                // Temporary items return true on every call, so their images are rebuilt and
                // reapplied each Refresh.
                var action = RegisteredActions.GetInstance().Actions[_guiObject.CustomizedItemForAction];
                _icon = new IconWrapper(action.Icon.Icon);
                // A cleared disabled wrapper makes Refresh derive the disabled image from the
                // action icon.
                _disabledIcon = new IconWrapper(null);
                return true;
            }

            // there also might be temporary item when the action was given by an action field (ex. TAW4)
            if (_guiObject.GroupItem == null)
            {
                // Returning false leaves the current images untouched.
                return false;
            }

            var groupItem = _guiObject.GroupItem.GroupItem as IActionGroupItemImpl;
            if (groupItem == null)
            {
                return false;
            }

            bool refreshButton = false;

            // Icon does not overload !=, so this compares references; a new Icon instance with the
            // same pixels still counts as a change.
            if (_icon.WrappedIcon != groupItem.Icon)
            {
                _icon = new IconWrapper(groupItem.Icon);
                refreshButton = true;
            }

            if (_disabledIcon.WrappedIcon != groupItem.DisabledIcon)
            {
                _disabledIcon = new IconWrapper(groupItem.DisabledIcon);
                refreshButton = true;
            }

            return refreshButton;
        }


        #endregion
    }
}
