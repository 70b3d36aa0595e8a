/*
 * Saves, restores and resets the layout of docked windows by passing each request to every layout
 * accessor in a combined list, and rearranges three tool windows for portrait or landscape use.
 * The list holds accessors supplied by MEF import, which recomposition can replace at any time,
 * followed by those added through RegisterLayoutAccessor. Restoring runs whenever the shell
 * content controller raises MainViewDisplayed. Each layout pass runs inside the cursor service's
 * waiting-state wrapper, and storing saves the layout settings after the accessors have stored.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using ActiproSoftware.Windows.Controls.Docking;
	using MelmeNix.Application.Infrastructure;
	using MelmeNix.Application.Infrastructure.Utility;
	using MelmeNix.Application.PersistencyControl;
	using MelmeNix.Application.Services;
	using MelmeNix.Application.WindowsManagement;

	[Export(typeof(ILayoutController))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class LayoutController : ILayoutController
	{
		#region Fields

		private readonly ILayoutSettings _layoutSettings;

		private readonly List<ILayoutAccessor> _layoutAccessors;

		/// <summary>
		/// Kept apart from the imported accessors so that a recomposition, which rebuilds
		/// _layoutAccessors from scratch, keeps accessors registered by hand.
		/// </summary>
		private readonly List<ILayoutAccessor> _registeredLayoutAccessors = new List<ILayoutAccessor>();

		private ILayoutAccessor[] _importedLayoutAccessors = new ILayoutAccessor[0];

		[ImportMany(typeof(ILayoutAccessor), AllowRecomposition = true)]
		private IEnumerable<ILayoutAccessor> ImportedLayoutAccessors
		{
			get { return this._importedLayoutAccessors; }
			set
			{
				// The list is rebuilt with imported accessors first and registered ones after, so
				// GetLayoutAccessor returns an imported accessor before a registered one with the
				// same name.
				this._importedLayoutAccessors = value.ToArray();
				this._layoutAccessors.Clear();
				this._layoutAccessors.AddRange(this._importedLayoutAccessors);
				this._layoutAccessors.AddRange(this._registeredLayoutAccessors);
			}
		}

		private readonly ICursorStateService _cursorStateService;

		private readonly IWindowsManagerService _windowsManagerService;

		private readonly IShellContentController _shellContentController;

		#endregion

		#region Constructors

		[ImportingConstructor]
		public LayoutController(ILayoutSettings layoutSettings, ICursorStateService cursorStateService, IWindowsManagerService windowsManagerService, IShellContentController shellContentController)
		{
			this._layoutSettings = layoutSettings;
			this._windowsManagerService = windowsManagerService;
			this._shellContentController = shellContentController;
			this._cursorStateService = cursorStateService;

			this._layoutAccessors = new List<ILayoutAccessor>();

			// The subscription is never removed, so a restore pass runs every time the event
			// fires.
			this._shellContentController.MainViewDisplayed += this.OnMainViewDisplayed;
		}

		#endregion

		#region ILayoutController Members

		private void OnMainViewDisplayed(object sender, EventArgs e)
		{
			this.RestoreLayout();
		}

		void RestoreLayout()
		{
			this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
				{
					foreach (ILayoutAccessor layoutAccessor in _layoutAccessors)
					{
				layoutAccessor.RestoreLayout();
			}
				});
		}

		private void ChangeSizeTimerTick()
		{
			// Runs on a thread-pool thread after a 50 ms pause. The resize is then queued to the
			// UI dispatcher at ContextIdle priority, because WPF element sizes may only be read
			// and changed on the UI thread.
			Thread.Sleep(50);
			System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				// The target height is half the dock site's height. For example, with an 800 high
				// dock site, a 300 high network window grows by 100, and a 500 high one shrinks by
				// 100.
				double currentHeight = this._windowsManagerService.DockSite.ActualHeight / 2;
				if (this._windowsManagerService.NetWorkToolWindow.Height < currentHeight)
				{
					double disHeight = currentHeight - this._windowsManagerService.NetWorkToolWindow.Height;
					this._windowsManagerService.NetWorkToolWindow.IncreaseHeight(disHeight);
				}
				else
				{
					double disHeight = this._windowsManagerService.NetWorkToolWindow.Height - currentHeight;
					this._windowsManagerService.NetWorkToolWindow.DecreaseHeight(disHeight);
				}
			}), System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		/// <summary>
		/// Auto-hides the error log and monitor windows both before and after docking. It then
		/// docks all three windows at the bottom and sizes the network window to half the dock site
		/// in the background.
		/// </summary>
		public void SetSurfaceRunInPortrait()
		{
			this._windowsManagerService.ErrorLogToolWindow.AutoHide();
			this._windowsManagerService.MonitorToolWindow.AutoHide();
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.NetWorkToolWindow.ToolWindow, Direction.Bottom);
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.ErrorLogToolWindow.ToolWindow, Direction.Bottom);
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.MonitorToolWindow.ToolWindow, Direction.Bottom);
			this._windowsManagerService.ErrorLogToolWindow.AutoHide();
			this._windowsManagerService.MonitorToolWindow.AutoHide();
			ThreadPool.QueueUserWorkItem(new WaitCallback(state => { this.ChangeSizeTimerTick(); }));
		}

		/// <summary>
		/// Follows the portrait steps, but docks the network window on the left and leaves its
		/// height unchanged.
		/// </summary>
		public void SetSurfaceRunInLandscape()
		{
			this._windowsManagerService.ErrorLogToolWindow.AutoHide();
			this._windowsManagerService.MonitorToolWindow.AutoHide();
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.NetWorkToolWindow.ToolWindow, Direction.Left);
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.ErrorLogToolWindow.ToolWindow, Direction.Bottom);
			this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.MonitorToolWindow.ToolWindow, Direction.Bottom);
			this._windowsManagerService.ErrorLogToolWindow.AutoHide();
			this._windowsManagerService.MonitorToolWindow.AutoHide();
		}

		public ILayoutAccessor GetLayoutAccessor(string accessorName)
		{
			// Null or empty names throw, reported under the parameter name "key".
			Throws.IfNullOrEmpty(accessorName, "key");

			// An unknown name throws InvalidOperationException. When names are duplicated, the
			// first match in list order is returned.
			if (this._layoutAccessors.All(x => x.Name != accessorName))
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The layout accessor has not been registered:{0}!", accessorName));
			}

			return this._layoutAccessors.First(x => x.Name == accessorName);
		}

		public void RegisterLayoutAccessor(ILayoutAccessor layoutAccessor)
		{
			Throws.IfNull(layoutAccessor, "layoutAccessor");

			// No duplicate check is made, so an accessor registered twice is called twice in each
			// pass.
			this._registeredLayoutAccessors.Add(layoutAccessor);
			this._layoutAccessors.Add(layoutAccessor);
		}

		public void ResetLayout()
		{
			this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
				{
					foreach (ILayoutAccessor layoutAccessor in this._layoutAccessors)
					{
				layoutAccessor.ResetLayout();
			}
				});
		}

		public void StoreLayout()
		{
			this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
				{
					foreach (ILayoutAccessor layoutAccessor in this._layoutAccessors)
					{
				layoutAccessor.StoreLayout();
			}

					// The settings are saved after the loop in the same delegate, so an exception
					// from any accessor skips the save.
					this._layoutSettings.Save();
				});
		}

		#endregion ILayoutController Members
	}
}
