/*
 * Wraps a Syncfusion docking manager so that every docking call made by the desktop goes through
 * an ENG-prefixed method that rethrows any failure as a SyncFusionException wrapping the original
 * exception. Floating, MDI and float-only changes on tool window hosts suppress the host's size
 * events during the base call, then resize the hosted control once. Host form update locks are
 * counted in _lockCt, so unlocks never outnumber successful locks. Tab lookups walk from a control
 * to its dock host controller, then to the parent tab controller, then to its tab control. Caption
 * button tooltips are re-read from the language resources whenever the UI culture changes.
 */
using System;
using System.ComponentModel;

using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;

using Callalor.DDP.EngineeringDesktop.Exceptions;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop
{
	public class ENGDockingManager : DockingManager
	{
		private readonly ResourceManager _langResMan;

		/// <summary>
		/// Number of LockHostFormUpdate calls not yet matched by an unlock. It is raised only after
		/// the base lock returns without throwing.
		/// </summary>
		private int _lockCt;

		/// <summary>
		/// The tooltips are set once here, and then again on each culture change through the
		/// subscribed handler.
		/// </summary>
		public ENGDockingManager(IContainer c, ResourceManager langResMan)
		{
			_langResMan = langResMan;
			_usedInDDP = true;
			SetCaptionButtonsTooltip();
			FoundationObjects.Localization.GlobalResourceManager.GetInstance().UICultureChanged +=
				UICultureChanged;
		}

		protected override bool IsHostFormActive()
		{
			// A host form that is not an ENGFrameWindow is always reported as inactive.
			var frame = HostForm as ENGFrameWindow;
			return frame != null && frame.IsFormActive;
		}

		internal bool ENGLoadDockState(AppStateSerializer serializer)
		{
			try
			{
				return LoadDockState(serializer);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGLoadDockState(AppStateSerializer serializer, Control ctrl)
		{
			try
			{
				return LoadDockState(serializer, ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGSaveDockState(AppStateSerializer serializer)
		{
			try
			{
				return SaveDockState(serializer);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSaveDockState(AppStateSerializer serializer, Control ctrl)
		{
			try
			{
				SaveDockState(serializer, ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGGetDockVisibility(Control ctrl)
		{
			try
			{
				return GetDockVisibility(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetDockIcon(Control ctrl, Icon image)
		{
			try
			{
				SetDockIcon(ctrl, image);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGIsFloating(Control ctrl)
		{
			try
			{
				return IsFloating(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGDockControl(Control ctrl, Control parent, DockingStyle dockstyle, int nsize)
		{
			try
			{
				DockControl(ctrl, parent, dockstyle, nsize);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetDockLabel(Control ctrl, string strtext)
		{
			try
			{
				SetDockLabel(ctrl, strtext);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}

		}

		internal void ENGFloatControl(Control ctrl, Rectangle rcscreen)
		{
			try
			{
				// Tool window hosts take a separate path. Size events are ignored while the base
				// moves the control, and the hosted control is resized afterwards; other controls
				// are floated directly.
				var toolctrl = ctrl as ENGToolWindowControlHost;
				if (toolctrl != null)
				{
					try
					{
						toolctrl.IgnoreSizeEvent = true;
						FloatControl(ctrl, rcscreen);
						ResizeToolWindowHostedControl(toolctrl);
						return;
					}
					finally
					{
						// Runs even if floating or resizing throws, so the host never stays stuck
						// ignoring size events.
						toolctrl.IgnoreSizeEvent = false;
					}
				}
				FloatControl(ctrl, rcscreen);
				
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGGetFloatOnly(Control ctrl)
		{
			try
			{
				return GetFloatOnly(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGGetAutoHideMode(Control ctrl)
		{
			try
			{
				return GetAutoHideMode(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGGetEnableDocking(Control ctrl)
		{
			try
			{
				return GetEnableDocking(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetEnableDocking(Control ctrl, bool val)
		{
			try
			{
				SetEnableDocking(ctrl, val);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetDockVisibility(Control ctrl, bool bvisible)
		{
			try
			{

				SetDockVisibility(ctrl, bvisible);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetAsMDIChild(Control ctrl, bool bsetmdi)
		{
			try
			{
				SetAsMDIChild(ctrl, bsetmdi);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		/// <summary>
		/// The same size-event suppression is applied as in ENGFloatControl. This override also
		/// runs when the base class switches MDI mode itself.
		/// </summary>
		public override void SetAsMDIChild(Control ctrl, bool bsetmdi)
		{
			var ctrlHost = ctrl as ENGToolWindowControlHost;
			if (ctrlHost != null)
			{
				try
				{
					ctrlHost.IgnoreSizeEvent = true;
					base.SetAsMDIChild(ctrl, bsetmdi);
					ResizeToolWindowHostedControl(ctrlHost);
				}
				finally
				{
					ctrlHost.IgnoreSizeEvent = false;
				}
			}
			else
			{
				base.SetAsMDIChild(ctrl, bsetmdi);
			}

		}

		internal void ENGSetAutoHideMode(Control ctrl, bool bautohide)
		{
			try
			{
				SetAutoHideMode(ctrl, bautohide);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGIsMDIMode(Control ctrl)
		{
			try
			{
				return IsMDIMode(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGActivateControl(Control ctrl)
		{
			try
			{
				ActivateControl(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetTabPosition(Control control, int newPosition)
		{
			try
			{
				SetTabPosition(control, newPosition);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetControlSize(Control ctrl, Size newsize)
		{
			try
			{
				SetControlSize(ctrl, newsize);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGLockHostFormUpdate()
		{
			try
			{
				LockHostFormUpdate();
				// Counted after the lock call, so a lock that throws leaves the count unchanged.
				++_lockCt;
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGUnlockHostFormUpdate(bool fullUnlock)
		{
			try
			{
				// With fullUnlock, every counted lock is released; otherwise only one is. For
				// example, after three locks, a full unlock calls UnlockHostFormUpdate three times
				// and leaves _lockCt at 0. With the count at 0, neither branch calls the base.
				if (fullUnlock)
				{
					while (_lockCt > 0)
					{
						UnlockHostFormUpdate();
						--_lockCt;
					}
				}
				else
				{
					if (_lockCt > 0)
					{
						UnlockHostFormUpdate();
						--_lockCt;
					}
				}
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGUnlockHostFormUpdate()
		{
			ENGUnlockHostFormUpdate(false);
		}

		internal DockingStyle ENGGetDockStyle(Control ctrl)
		{
			try
			{
				return GetDockStyle(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGSetFloatOnly(Control ctrl, bool bfloating)
		{
			try
			{
				var toolctrl = ctrl as ENGToolWindowControlHost;
				if (toolctrl != null)
				{
					try
					{
						toolctrl.IgnoreSizeEvent = true;

						SetFloatOnly(ctrl, bfloating);
						// The hosted control is resized unless, after the change, docking is
						// enabled and the control is floating.
						if (!(GetEnableDocking(ctrl) && IsFloating(ctrl)))
						{
							ResizeToolWindowHostedControl(toolctrl);
						}


						return;
					}
					finally
					{
						toolctrl.IgnoreSizeEvent = false;
					}
				}
				SetFloatOnly(ctrl, bfloating);

			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		
		internal int ENGGetTabPosition(Control ctrl)
		{
			try
			{
				return GetTabPosition(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}



		internal bool ENGIsTabbed(Control ctrl)
		{
			try
			{
				return IsTabbed(ctrl);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		/// <summary>
		/// Returns 0 when the control is null, has no dock host controller, is not inside a tab
		/// controller (that is, not tabbed) or has no tab control. Otherwise it returns the number
		/// of pages in the tab group that holds the control. Unlike the other wrappers, this method
		/// does not catch exceptions.
		/// </summary>
		internal int ENGGetTabPagesCount(Control control)
		{
			if (control == null)
			{
				return 0;
			}

			DockHostController hostCtrl = ENGGetDockHostController(control);

			if (hostCtrl == null)
			{
				return 0;
			}

			DockTabController tabCtrl = hostCtrl.ParentController as DockTabController;

			if (tabCtrl == null)
			{
				return 0;
			}

			var tabCtrlCtrl = tabCtrl.TabControl;

			if (tabCtrlCtrl == null)
			{
				return 0;
			}

			var iRetVal = tabCtrlCtrl.TabPages.Count;

			return iRetVal;
		}

		internal DockTabPage ENGGetTabPage(Control control)
		{
			if (control == null)
			{
				return null;
			}

			DockHostController hostCtrl = ENGGetDockHostController(control);

			if (hostCtrl == null)
			{
				return null;
			}

			DockTabController tabCtrl = hostCtrl.ParentController as DockTabController;

			if (tabCtrl == null)
			{
				return null;
			}

			var tabCtrlCtrl = tabCtrl.TabControl;

			if (tabCtrlCtrl == null)
			{
				return null;
			}

			// The page is matched by its dhcClient referring to this control's dock host
			// controller. Null is returned when no page matches.
			foreach (DockTabPage page in tabCtrlCtrl.TabPages)
			{
				if (page.dhcClient == hostCtrl)
				{
					return page;
				}
			}

			return null;
		}

		internal DockTabControl ENGGetTabControl(Control control)
		{
			if (control == null)
			{
				return null;
			}

			DockHostController hostCtrl = ENGGetDockHostController(control);

			if (hostCtrl == null)
			{
				return null;
			}

			DockTabController tabCtrl = hostCtrl.ParentController as DockTabController;

			if (tabCtrl == null)
			{
				return null;
			}

			var tabCtrlCtrl = tabCtrl.TabControl;

			return tabCtrlCtrl;
		}

		internal bool ENGIsSyncfusionRunning()
		{
			return IsSyncfusionRunning();
		}

		internal DockHostController ENGGetDockHostController(Control ctrl)
		{
			return GetDockHostController(ctrl);
		}
		internal void ENGUpdateFloatingFormsImages()
		{
			UpdateFloatingFormsImages();
		}

		/// <summary>
		/// Does nothing unless the host has a creator with a tool window. Otherwise it raises the
		/// window's resize, then updates the inner control's size and the stored size value, in
		/// that order.
		/// </summary>
		private static void ResizeToolWindowHostedControl(ENGToolWindowControlHost control)
		{
			if (control.ToolWindowCreator != null && control.ToolWindowCreator.ToolWindow != null)
			{
				((ENGToolWindow)control.ToolWindowCreator.Window).FireResize();
				control.UpdateInnerControlSize();
				control.UpdateControlSizeValue();
			}
		}

		private void UICultureChanged(object sender, FoundationObjects.Localization.UICultureChangedEventArgs args)
		{
			SetCaptionButtonsTooltip();
		}

		/// <summary>
		/// Each tooltip is read from the language resource manager given to the constructor, using
		/// a fixed key.
		/// </summary>
		private void SetCaptionButtonsTooltip()
		{
			SetAutoHideButtonToolTip(_langResMan.GetString("CaptionAutoHideToolTip"));
			SetCloseButtonToolTip(_langResMan.GetString("CaptionCloseToolTip"));
			SetMenuButtonToolTip(_langResMan.GetString("CaptionMenuToolTip"));
		}
	}
}
