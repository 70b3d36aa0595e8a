using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    /// <summary>
    /// Handles enable and visible states of BaseItems in the UI
    /// </summary>
    internal class ItemStateHelper
    {
        #region fields

        private readonly BaseItem _guiItem;

        #endregion

        #region constructors

        internal ItemStateHelper(BaseItem guiItem)
        {
            if (guiItem == null)
            {
                throw new ArgumentNullException("guiItem");
            }
            _guiItem = guiItem;
        }

        #endregion


        #region methods

        internal void RefreshItemState()
        {
            // protect in customizing mode
            if (BarGUIManager.GetInstance().IsCustomizing)
            {
                // State is not pushed while customizing, so edits in customize mode are not
                // overwritten from the action model.
                return;
            }

            // get the values from the API layer
            bool visible = GetAPIVisibility();
            bool enabled = GetAPIEnabled();

            // control if refresh has to be called after updating a value
            bool refreshPopupContainerOnVisibleChanged =  false;
            bool refreshPopupContainerOnEnabledChanged = false;

            // A popup item is disabled when all of his sub items are disabled
            if (enabled && _guiItem is SublistGUI)
            {
                // A popup that the action allows is still disabled if no child is both visible and
                // enabled. This reads the children's current GUI state, so children must be
                // refreshed before their parent.
                enabled = CheckSubItemsEnableAndVisible(_guiItem);
            }

            //Set Items Visible
            if (_guiItem.Visible != visible)
            {
                _guiItem.Visible = visible;
                // Layout work below runs only on a real change, which avoids relayout on every
                // refresh.
                refreshPopupContainerOnVisibleChanged = true;
            }

            //Set items enabled
            if (_guiItem.Enabled != enabled)
            {
                _guiItem.Enabled = enabled;
                refreshPopupContainerOnEnabledChanged = true;
            }

            if (_guiItem.Parent != null)
            {
                SublistGUI popupItem = _guiItem.Parent as SublistGUI;
                if (popupItem != null)
                {
                    // The change propagates upward, so an enclosing popup re-evaluates its enabled
                    // state from its children. The recursion stops at the first parent that is not
                    // a SublistGUI.
                    ItemStateHelper helper = new ItemStateHelper(popupItem);
                    helper.RefreshItemState();
                }

                // Resize the containing bar if visible or enabled state changed
                if (_guiItem.IsOnBar)
                {
                    if (refreshPopupContainerOnVisibleChanged || refreshPopupContainerOnEnabledChanged)
                    {
                        BarGUI bar = _guiItem.ContainerControl as BarGUI;
                        if (bar != null)
                        {
                            if (refreshPopupContainerOnVisibleChanged)
                            {
                                // A visibility change alters the bar's item layout. An
                                // enabled-state change only needs repainting.
                                bar.RecalcLayout();
                            }
                            bar.Refresh();
                        }
                    }
                }

                // Resize the Hotbar if visible  or enabled state changed
                if (_guiItem.Parent is PopupItem && _guiItem.Parent.Expanded && _guiItem.ContainerControl is MenuPanel)
                {
                    // An open popup menu panel is resized only for visibility changes, because
                    // enabled state does not change its size.
                    if (refreshPopupContainerOnVisibleChanged)
                    {
                        ((MenuPanel)_guiItem.ContainerControl).RecalcSize();
                        ((MenuPanel)_guiItem.ContainerControl).Refresh();
                    }
                }

                if (refreshPopupContainerOnVisibleChanged)
                {
                    // After visibility changes, separators are recomputed, since neighbouring
                    // visible items decide where separators show.
                    GUISeparatorHelper.RefreshSeparators(_guiItem);
                }
            }
        }

        /// <summary>
        /// Checks, if there are visible and enabled items within a given item
        /// </summary>
        /// <param name="objItem">item to check</param>
        /// <returns>true, if a visible and enabled item has been found</returns>
        private static bool CheckSubItemsEnableAndVisible(BaseItem objItem)
        {
           // Only direct sub-items are checked. An empty list returns false, so an empty popup is
           // disabled.
           foreach (BaseItem item in objItem.SubItems)
           {
               if (item.Visible && item.Enabled)
               {
                   return true;
               }
           }

           return false;
        }


        private bool GetAPIVisibility()
        {
            IGuiItem guiItem = _guiItem as IGuiItem;
            if (guiItem != null)
            {
                if (guiItem.GroupItem == null)
                {
                    // Items without a group item are hidden and disabled.
                    return false;
                }

                if (guiItem.GroupItem.IsActionSubListItem && guiItem.GroupItem.CreatedByEndUser)
                {
                    // A sub-list created by the end user is always visible, whatever the action
                    // model says.
                    return true;
                }

                var actionGroupItem = guiItem.GroupItem.GroupItem as IActionGroupItemImpl;
                return (actionGroupItem != null && actionGroupItem.Visible);
            }
            return false;
        }


        private bool GetAPIEnabled()
        {
            IGuiItem guiItem = _guiItem as IGuiItem;
            if (guiItem != null)
            {
                if (guiItem.GroupItem == null)
                {
                    return false;
                }

                var actionGroupItem = guiItem.GroupItem.GroupItem as IActionGroupItemImpl;
                return (actionGroupItem != null && actionGroupItem.Enabled);
            }
            return false;
        }
        #endregion
    }
}
