/*
 * Holds the layout accessors of the application's views and runs one operation across all of them:
 * restore when the main view is displayed, reset, store, and get or set their layouts as a
 * dictionary keyed by accessor name. The combined accessor list is rebuilt whenever MEF sets the
 * imported accessors. Imported accessors come first, then those added through
 * RegisterLayoutAccessor, so registrations survive recomposition. Restore, reset and store run
 * inside the cursor state service's waiting-cursor call, and store saves the layout settings once
 * after every accessor has written its value. It also docks the network, error log and monitor
 * tool windows for portrait or landscape use.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using ActiproSoftware.Windows.Controls.Docking;
    using Infrastructure;
    using PersistencyControl;
    using Services;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using WindowsManagement;

    /// <summary>
    /// The collection of layout accessor, combines accessor retrivieving, operation, importing and store.
    /// </summary>
    [Export(typeof(ILayoutController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LayoutControllerCollection : ILayoutController, IEnumerable<ILayoutAccessor>
    {
        /// <summary>
        /// The layout settings
        /// </summary>
        private readonly ILayoutSettings _layoutSettings;

        /// <summary>
        /// The layout accessors: the imported ones, then the registered ones.
        /// </summary>
        private readonly List<ILayoutAccessor> _layoutAccessors;

        /// <summary>
        /// The layout accessors given to RegisterLayoutAccessor, kept when MEF imports again.
        /// </summary>
        private readonly List<ILayoutAccessor> _registeredLayoutAccessors = new List<ILayoutAccessor>();

        /// <summary>
        /// The layout accessors imported by MEF.
        /// </summary>
        private ILayoutAccessor[] _importedLayoutAccessors = new ILayoutAccessor[0];

        /// <summary>
        /// Cursor state service
        /// </summary>
        private readonly ICursorStateService _cursorStateService;

        /// <summary>
        /// The window manager.
        /// </summary>
        private readonly IWindowsManagerService _windowsManagerService;

        /// <summary>
        /// The ShellContentController.
        /// </summary>
        private readonly IShellContentController _shellContentController;

        /// <summary>
        /// Gets or sets the imported layout accessors; each import rebuilds the list of all accessors.
        /// </summary>
        [ImportMany(typeof(ILayoutAccessor), AllowRecomposition = true)]
        private IEnumerable<ILayoutAccessor> ImportedLayoutAccessors
        {
            get
            {
                return this._importedLayoutAccessors;
            }

            set
            {
                // The imported sequence is copied to an array. The combined list is then cleared
                // and refilled from scratch, so accessors from an earlier import don't linger and
                // registered accessors always follow the imported ones.
                this._importedLayoutAccessors = value.ToArray();
                this._layoutAccessors.Clear();
                this._layoutAccessors.AddRange(this._importedLayoutAccessors);
                this._layoutAccessors.AddRange(this._registeredLayoutAccessors);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutControllerCollection"/> class.
        /// </summary>
        /// <param name="layoutSettings">The layout settings instance.</param>
        /// <param name="cursorStateService">The cursor state service.</param>
        /// <param name="windowsManagerService">The windows manager service.</param>
        /// <param name="shellContentController">The shell content controller.</param>
        [ImportingConstructor]
        public LayoutControllerCollection(ILayoutSettings layoutSettings, ICursorStateService cursorStateService, IWindowsManagerService windowsManagerService, IShellContentController shellContentController)
        {
            this._layoutSettings = layoutSettings;
            this._windowsManagerService = windowsManagerService;
            this._shellContentController = shellContentController;
            this._cursorStateService = cursorStateService;

            // The list has to exist before MEF assigns ImportedLayoutAccessors, because that
            // setter clears and refills it.
            this._layoutAccessors = new List<ILayoutAccessor>();

            // Restoring is tied to this event: the first restore of every accessor happens when
            // the shell reports the main view as displayed.
            this._shellContentController.MainViewDisplayed += this.OnMainViewDisplayed;
        }

        /// <summary>
        /// Called when [main view displayed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnMainViewDisplayed(object sender, EventArgs e)
        {
            this.RestoreLayout();
        }

        /// <summary>
        /// Restored the layout to saved setting.
        /// </summary>
        private void RestoreLayout()
        {
            this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
                {
                    // Accessors are restored in list order, imported ones before registered ones.
                    foreach (var layoutAccessor in this._layoutAccessors)
                    {
                        layoutAccessor.RestoreLayout();
                    }
                });
        }

        /// <summary>
        /// Change size timer tick.
        /// </summary>
        private void ChangeSizeTimerTick()
        {
            // This runs on a thread-pool thread, so the 50 ms sleep blocks only that thread. The
            // resize is then posted to the UI dispatcher at ContextIdle priority, so it runs after
            // the dispatcher has handled higher-priority work.
            Thread.Sleep(50);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                    {
                        // The target height is half the dock site's actual height, and the
                        // difference is always passed as a positive amount. For example, with a
                        // dock site of 800 and a network window of 300, the target is 400 and
                        // IncreaseHeight(100) is called. A window of 500 gives
                        // DecreaseHeight(100), and equal heights give DecreaseHeight(0).
                        double newNetworkHeight = this._windowsManagerService.DockSite.ActualHeight / 2;
                        if (this._windowsManagerService.NetWorkToolWindow.Height < newNetworkHeight)
                        {
                            double height = newNetworkHeight - this._windowsManagerService.NetWorkToolWindow.Height;
                            this._windowsManagerService.NetWorkToolWindow.IncreaseHeight(height);
                        }
                        else
                        {
                            double height = this._windowsManagerService.NetWorkToolWindow.Height - newNetworkHeight;
                            this._windowsManagerService.NetWorkToolWindow.DecreaseHeight(height);
                        }
                    }),
                System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <inheritdoc/>
        public void SetSurfaceRunInPortrait()
        {
            // AutoHide is applied to the error log and monitor windows both before and after the
            // network, error log and monitor windows are docked, in that order, toward the bottom.
            this._windowsManagerService.ErrorLogToolWindow.AutoHide();
            this._windowsManagerService.MonitorToolWindow.AutoHide();
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.NetWorkToolWindow.ToolWindow, Direction.Bottom);
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.ErrorLogToolWindow.ToolWindow, Direction.Bottom);
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.MonitorToolWindow.ToolWindow, Direction.Bottom);
            this._windowsManagerService.ErrorLogToolWindow.AutoHide();
            this._windowsManagerService.MonitorToolWindow.AutoHide();
            // The resize is queued to the thread pool rather than done inline, so this method
            // returns before the height adjustment takes place.
            ThreadPool.QueueUserWorkItem(state => this.ChangeSizeTimerTick(), null);
        }

        /// <inheritdoc/>
        public void SetSurfaceRunInLandscape()
        {
            // Same sequence as portrait, except that the network window docks to the left and no
            // height adjustment follows.
            this._windowsManagerService.ErrorLogToolWindow.AutoHide();
            this._windowsManagerService.MonitorToolWindow.AutoHide();
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.NetWorkToolWindow.ToolWindow, Direction.Left);
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.ErrorLogToolWindow.ToolWindow, Direction.Bottom);
            this._windowsManagerService.DockSiteHelper.DockToDockSiteWithSpecifyDirection(this._windowsManagerService.MonitorToolWindow.ToolWindow, Direction.Bottom);
            this._windowsManagerService.ErrorLogToolWindow.AutoHide();
            this._windowsManagerService.MonitorToolWindow.AutoHide();
        }

        /// <inheritdoc/>
        public ReadOnlyDictionary<string, string> GetLayout()
        {
            // Keys are the accessors' Name values. Dictionary.Add throws if two accessors share a
            // name, so names must be unique and non-null for this to succeed.
            var layoutDictionary = new Dictionary<string, string>(this._layoutAccessors.Count);
            foreach (var layoutAccessor in this._layoutAccessors)
            {
                layoutDictionary.Add(layoutAccessor.Name, layoutAccessor.GetLayout());
            }

            return new ReadOnlyDictionary<string, string>(layoutDictionary);
        }

        /// <inheritdoc/>
        public void SetLayout(ReadOnlyDictionary<string, string> newLayout)
        {
            // A null dictionary is rejected, but an empty one simply changes nothing.
            if (newLayout == null)
            {
                throw new ArgumentNullException("newLayout");
            }

            foreach (var layoutPair in newLayout)
            {
                var areaName = layoutPair.Key;
                var layoutItem = layoutPair.Value;

                // Each entry is matched to the first accessor with that name, and entries with no
                // matching accessor are skipped silently. For accessors built on
                // LayoutAccessorBase, a null or empty value leads to a reset to the default
                // layout.
                var layoutAccessor = this._layoutAccessors.FirstOrDefault(item => item.Name == areaName);
                if (layoutAccessor != null)
                {
                    layoutAccessor.SetLayout(layoutItem);
                }
            }
        }

        /// <inheritdoc/>
        public ILayoutAccessor GetLayoutAccessor(string accessorName)
        {
            Infrastructure.Utility.Throws.IfNullOrEmpty(accessorName, "key");

            // An unknown name throws InvalidOperationException with the name in the message. If
            // several accessors share a name, the first one in list order is returned.
            if (this._layoutAccessors.All(x => x.Name != accessorName))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The layout accessor has not been registered:{0}!", accessorName));
            }

            return this._layoutAccessors.First(x => x.Name == accessorName);
        }

        /// <inheritdoc/>
        public void RegisterLayoutAccessor(ILayoutAccessor layoutAccessor)
        {
            Infrastructure.Utility.Throws.IfNull(layoutAccessor, "layoutAccessor");

            // The accessor goes into both lists: the registered list so the next MEF import keeps
            // it, and the combined list so the operations here use it at once.
            this._registeredLayoutAccessors.Add(layoutAccessor);
            this._layoutAccessors.Add(layoutAccessor);
        }

        /// <inheritdoc/>
        public void ResetLayout()
        {
            this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
                                                                   {
                                                                       // Every accessor is reset to its default layout.
                                                                       // Nothing is saved here; StoreLayout has to be
                                                                       // called to persist the result.
                                                                       foreach (var layoutAccessor in this._layoutAccessors)
                                                                       {
                                                                           layoutAccessor.ResetLayout();
                                                                       }
                                                                   });
        }

        /// <inheritdoc/>
        public void StoreLayout()
        {
            this._cursorStateService.ExecuteWithWaitingStateCursor(() =>
                {
                    foreach (var layoutAccessor in this._layoutAccessors)
                    {
                        layoutAccessor.StoreLayout();
                    }

                    // Saving happens once, only after every accessor has written its layout into
                    // the settings through StoreLayout.
                    this._layoutSettings.Save();
                });
        }

        /// <inheritdoc/>
        public IEnumerator<ILayoutAccessor> GetEnumerator()
        {
            // This enumerates the live combined list, so a registration or MEF recomposition
            // during enumeration makes the List enumerator throw InvalidOperationException.
            return this._layoutAccessors.GetEnumerator();
        }

        /// <inheritdoc/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._layoutAccessors.GetEnumerator();
        }
    }
}
