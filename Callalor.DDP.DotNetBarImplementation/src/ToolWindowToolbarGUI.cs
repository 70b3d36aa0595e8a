/*
 * Mirrors a ToolWindowToolbar action container onto a DotNetBar toolbar docked at the top. The
 * constructor sets up a stretched, hideable toolbar with no grab handle. UpdateProperties copies
 * the container's Enabled and Visible values, and ConnectEventHandlers subscribes to its enabled,
 * hidden and shown events so that later changes reach the bar. The shown and hidden handlers act
 * only when the bar's visibility actually changes, and then refresh the dock sites;
 * DisconnectEventHandlers removes the same three subscriptions.
 */
using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using DevComponents.DotNetBar;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Keeps Tool Window Bar (internal toolbar) GUI synchronous with action.
	/// Something weird happens with toolbars aligned vertically when hiding/showing that we compensate for...
	/// </summary>
	internal class ToolWindowToolbarGUI : Callalor.DDP.DotNetBarImplementation.GUI.BarGUI
	{
		#region Constructors, Destructors, Cleanup

		public ToolWindowToolbarGUI() : base()
		{
			// Setup initial bar properties.
			this.MenuBar = false;
			this.Stretch = true;
			this.CanHide = true;
			this.LayoutType = eLayoutType.Toolbar;
			this.CanDockTop = true;
			this.GrabHandleStyle = eGrabHandleStyle.None;
		}

		#endregion

		#region GUI Views

		protected override void UpdateProperties()
		{
			// Dock GUI visibility property is updated on Visible property and not on OnShowItem.
			UpdateEnabledState();
			UpdateVisibility();
		}

		private void UpdateVisibility()
		{
			// Docking is reset to the top before each visibility update, so the top dock site
			// whose layout is recalculated below is the one holding the bar.
			this.DockSide = eDockSide.Top;
			if (_actionContainer is ToolWindowToolbar toolWindowToolbar)
			{
				this.Visible = toolWindowToolbar.Visible;
				((DotNetBarManager)this.Owner).TopDockSite.RecalcLayout();
			}
		}

		private void UpdateEnabledState()
		{
			if (_actionContainer is ToolWindowToolbar toolWindowToolbar)
				this.Enabled = toolWindowToolbar.Enabled;
		}
		#endregion

		#region Event Handling

		protected override void ConnectEventHandlers()
		{
			base.ConnectEventHandlers();

			if (_actionContainer is ToolWindowToolbar toolWindowToolbar)
			{
				toolWindowToolbar.EnabledChanged += HandleEnabledChanged;
				toolWindowToolbar.ToolWindowToolbarHidden += HandleBarHidden;
				toolWindowToolbar.ToolWindowToolbarShown += HandleBarShown;
			}
		}

		protected override void DisconnectEventHandlers()
		{
			base.DisconnectEventHandlers();

			if (_actionContainer == null)
				return;

			if (_actionContainer is ToolWindowToolbar toolWindowToolbar)
			{
				toolWindowToolbar.EnabledChanged -= HandleEnabledChanged;
				toolWindowToolbar.ToolWindowToolbarHidden -= HandleBarHidden;
				toolWindowToolbar.ToolWindowToolbarShown -= HandleBarShown;
			}
		}

		void HandleBarShown(DesktopObject sender, EventArgs args)
		{
			// The check skips a redundant dock-site refresh when the bar is already shown.
			if (!this.Visible)
			{
				this.Visible = true;
                _barManager.RefreshDockSites();
            }
		}

		void HandleBarHidden(DesktopObject sender, EventArgs args)
		{
			if (this.Visible)
			{
				this.Visible = false;
                _barManager.RefreshDockSites();
            }
		}

		void HandleEnabledChanged(object sender, EventArgs e)
		{
			// Only the enabled state is re-read here; visibility changes arrive through the
			// separate shown and hidden events.
			UpdateEnabledState();
		}

		#endregion
	}
}
