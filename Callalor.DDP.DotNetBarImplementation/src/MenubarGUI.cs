using System;
using DevComponents.DotNetBar;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
    internal class MenubarGUI : BarGUI
    {
        private bool _ignoreVisibleChanged;

        #region constructors

        public MenubarGUI()
        {
            MenuBar = true;
            Stretch = true;
            ThemeAware = true;
            GrabHandleStyle = eGrabHandleStyle.None;
        }
        #endregion

        #region overridden methods

        /// <summary>
        /// Connects event handler methods to events in the browsable object model 
        /// to assure, that changes on the browsable model are carried out in the GUI as well and vice versa.
        /// Please overwrite in descendants, but call base method with Handle Creation.
        /// </summary>
        protected override void ConnectEventHandlers()
        {
            // Call base method
            base.ConnectEventHandlers();

            // Update values

            Menubar menubar = _item.ActionContainer as Menubar;
            // Handlers are attached only for real menubars. Other containers, such as the
            // application menubar button, get no model-to-GUI sync.
            if (menubar != null)
            {
                menubar.EnabledChanged += HandleEnabledChanged;

                menubar.BarHidden += HandleBarHidden;
                menubar.BarShown += HandleBarShown;

                menubar.Title.ResourceItemChanged += HandleTitleResourceItemChanged;

                menubar.LocationChanged += HandleLocationChanged;
                menubar.Resize += HandleResize;

                // This is a static event. Every subscription must be removed in
                // DisconnectEventHandlers, or the closed bar stays referenced.
                Menubar.ShowMenuBarsChanged += HandleShowMenuBarsChanged;
            }
        }

        protected override void DisconnectEventHandlers()
        {
            // Call base method
            base.DisconnectEventHandlers();

            Menubar menubar = _item.ActionContainer as Menubar;
            if (menubar != null)
            {
                menubar.EnabledChanged -= HandleEnabledChanged;

                menubar.BarHidden -= HandleBarHidden;
                menubar.BarShown -= HandleBarShown;

                menubar.Title.ResourceItemChanged -= HandleTitleResourceItemChanged;

                menubar.LocationChanged -= HandleLocationChanged;
                menubar.Resize -= HandleResize;

                // Removal must mirror ConnectEventHandlers exactly, including the static event.
                Menubar.ShowMenuBarsChanged -= HandleShowMenuBarsChanged;
            }
        }

        /// <summary>
        /// Handles hiding of menu bar.
        /// </summary>
        private void HandleBarHidden(DesktopObject sender, EventArgs args)
        {
            UpdateVisibility();
        }
        
        /// <summary>
        /// Handles showing of menu bar.
        /// </summary>
        private void HandleBarShown(DesktopObject sender, EventArgs args)
        {
            UpdateVisibility();
        }

        /// <summary>
        /// Handles changes of properties of the Browsable Object Model
        /// </summary>
        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            Menubar menubar = (Menubar)_item.ActionContainer;

            // The equality checks in these model handlers stop the change from bouncing back
            // through the matching On...Changed override.
            if (Enabled != menubar.Enabled)
            {
                Enabled = menubar.Enabled;
            }
        }

        /// <summary>
        /// Handles changes of properties of the Browsable Object Model
        /// </summary>
        private void HandleLocationChanged(DesktopObject sender, EventArgs args)
        {
            Menubar menubar = (Menubar)_item.ActionContainer;

            if (Location != menubar.Location)
            {
                // RecalcSize may change Size, which raises OnSizeChanged. That writes the size
                // back to the model when ProcessUIEvents is true.
                Location = menubar.Location;
                
                // update size
                RecalcSize();
            }
        }

        /// <summary>
        /// Handles changes of properties of the Browsable Object Model
        /// </summary>
        private void HandleResize(DesktopObject sender, EventArgs args)
        {
            Menubar menubar = (Menubar)_item.ActionContainer;

            if (Size != menubar.Size)
            {
                Size = menubar.Size;
            }
        }

        /// <summary>
        /// Handles change of ShowMenuBars static property
        /// </summary>
        private void HandleShowMenuBarsChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }
        
        /// <summary>
        /// Handles changes of properties of the Browsable Object Model
        /// </summary>
        private void HandleTitleResourceItemChanged(ResourceItem sender, EventArgs args)
        {
            Menubar menubar = (Menubar)_item.ActionContainer;

            if (Text != menubar.Title.Text)
            {
                Text = menubar.Title.Text;
            }
        }


        /// <summary>
        /// Handles changes of properties of the DotNetBar user interface. This event handler method is not a complete one by 
        /// intention. The events of the DotNetBar not handled here are also managed by the browsable object model and are handled 
        /// in the event handler methods above. With this, a loop is avoided without explicit event disabling.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // GUI-to-model direction: this runs only when ProcessUIEvents allows it. The
            // inequality check ends the round trip with the model handler.
            base.OnEnabledChanged(e);

            // Update values
            if (ProcessUIEvents)
            {
                Menubar menubar = (Menubar)_item.ActionContainer;

                if (menubar.Enabled != Enabled)
                {
                    menubar.Enabled = Enabled;
                }
            }
        }

        /// <summary>
        /// Handles changes of properties of the DotNetBar user interface. This event handler method is not a complete one by 
        /// intention. The events of the DotNetBar not handled here are also managed by the browsable object model and are handled 
        /// in the event handler methods above. With this, a loop is avoided without explicit event disabling.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);

            // Update values
            if (ProcessUIEvents)
            {
                Menubar menubar = (Menubar)_item.ActionContainer;

                if (menubar.Location != Location)
                {
                    menubar.Location = Location;
                }
            }
        }

        /// <summary>
        /// Handles changes of properties of the DotNetBar user interface. This event handler method is not a complete one by 
        /// intention. The events of the DotNetBar not handled here are also managed by the browsable object model and are handled 
        /// in the event handler methods above. With this, a loop is avoided without explicit event disabling.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Update values
            if (ProcessUIEvents)
            {
                Menubar menubar = (Menubar)_item.ActionContainer;

                if (menubar.Size != Size)
                {
                    menubar.Size = Size;
                }
            }
        }

        /// <summary>
        /// Handles changes of properties of the DotNetBar user interface. This event handler method is not a complete one by 
        /// intention. The events of the DotNetBar not handled here are also managed by the browsable object model and are handled 
        /// in the event handler methods above. With this, a loop is avoided without explicit event disabling.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Update values
            if (ProcessUIEvents)
            {
                Menubar menubar = (Menubar)_item.ActionContainer;

                if (menubar.Title.Text != Text)
                {
                    // The text is written as ConstantText. Title.Text is read for comparison, so a
                    // non-constant title becomes fixed after a user edit.
                    menubar.Title.ConstantText = Text;
                }
            }
        }

        /// <summary>
        /// Handles changes of properties of the DotNetBar user interface. This event handler method is not a complete one by 
        /// intention. The events of the DotNetBar not handled here are also managed by the browsable object model and are handled 
        /// in the event handler methods above. With this, a loop is avoided without explicit event disabling.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Visibility set by UpdateVisibility is ignored here. A global ShowMenuBars=false hide
            // must not mark the model's menubar as hidden.
            base.OnVisibleChanged(e);

            // Update values
            if (ProcessUIEvents && !_ignoreVisibleChanged)
            {
                Menubar menubar = (Menubar)_item.ActionContainer;

                if (menubar.Visible != Visible)
                {
                    menubar.Visible = Visible;
                }
            }
        }

        protected override void UpdateProperties()
        {
            // Call base method
            base.UpdateProperties();

            // Execute only for real menubars and not for the application menubar button
            Menubar menubar = _item.ActionContainer as Menubar;
            if (menubar != null)
            {
                // Text, size and location are applied before visibility and enabled state. Each
                // assignment may raise an On...Changed override that writes back to the model.
                Text = menubar.Title.Text;
                Size = menubar.Size;
                Location = menubar.Location;
                UpdateVisibility();
                Enabled = menubar.Enabled;

                DockSide = eDockSide.Top;
            }

            // update visibility in any case
            UpdateVisibility();
        }

        /// <summary>
        /// Updates the visibility of the GUI item by the one of the API layer item
        /// </summary>
        private void UpdateVisibility()
        {
            // update visibility of item
            if (Menubar.ShowMenuBars)
            {
                // The flag brackets the assignment, so OnVisibleChanged does not copy the GUI
                // value back to the model.
                _ignoreVisibleChanged = true;
                // UpdateProperties calls this for every container, so only a Menubar container
                // takes its visibility from the model here.
                Menubar menubar = _item.ActionContainer as Menubar;
                if (menubar != null)
                {
                    Visible = menubar.Visible;
                }
                _ignoreVisibleChanged = false;
            }
            else
            {
                _ignoreVisibleChanged = true;
                // The dock site is relaid out so the hidden bar's space is released. This assumes
                // Owner is a DotNetBarManager.
                Visible = false;
                ((DotNetBarManager)Owner).TopDockSite.RecalcLayout();
                _ignoreVisibleChanged = false;
            }
        }

        #endregion
    }
}
