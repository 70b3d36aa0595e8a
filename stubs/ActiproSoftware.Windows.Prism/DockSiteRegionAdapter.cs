// Stand-in for the Actipro WPF docking's Prism integration: a region adapter for the dock site.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ActiproSoftware.Windows.Controls.Docking;
using Microsoft.Practices.Prism.Regions;

namespace ActiproSoftware.Windows.Prism.Regions
{
    /// <summary>
    /// Makes a dock site a Prism region: a view added to the region opens as a docking window (a docking
    /// window view as itself, any other view as the content of a new document window), an activated view
    /// activates its window, and a removed view closes it. The other way round, activating a window
    /// activates its view, and closing a window removes its view from the region.
    /// </summary>
    public class DockSiteRegionAdapter : RegionAdapterBase<DockSite>
    {
        public DockSiteRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        protected override void Adapt(IRegion region, DockSite regionTarget)
        {
            var windows = new Dictionary<object, DockingWindow>();

            region.Views.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var view in e.NewItems)
                    {
                        var window = GetOrCreateWindow(windows, view, regionTarget);
                        window.Open();
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    foreach (var view in e.OldItems)
                    {
                        DockingWindow window;
                        if (windows.TryGetValue(view, out window))
                        {
                            windows.Remove(view);
                            if (window.IsOpen)
                            {
                                window.Close();
                            }
                        }
                    }
                }
            };

            region.ActiveViews.CollectionChanged += (sender, e) =>
            {
                if (e.Action != NotifyCollectionChangedAction.Add)
                {
                    return;
                }

                foreach (var view in e.NewItems)
                {
                    DockingWindow window;
                    if (windows.TryGetValue(view, out window))
                    {
                        window.Activate(false);
                    }
                }
            };

            regionTarget.WindowActivated += (sender, e) =>
            {
                var view = FindView(windows, e.Window);
                if (view != null && region.Views.Contains(view) && !region.ActiveViews.Contains(view))
                {
                    region.Activate(view);
                }
            };

            regionTarget.WindowClosed += (sender, e) =>
            {
                var view = FindView(windows, e.Window);
                if (view != null && region.Views.Contains(view))
                {
                    region.Remove(view);
                }
            };
        }

        protected override IRegion CreateRegion()
        {
            return new SingleActiveRegion();
        }

        private static DockingWindow GetOrCreateWindow(IDictionary<object, DockingWindow> windows, object view, DockSite dockSite)
        {
            DockingWindow window;
            if (windows.TryGetValue(view, out window))
            {
                return window;
            }

            window = view as DockingWindow;
            if (window == null)
            {
                var documentWindow = new DocumentWindow { Content = view };
                dockSite.DocumentWindows.Add(documentWindow);
                window = documentWindow;
            }
            else if (window is ToolWindow && !dockSite.ToolWindows.Contains((ToolWindow)window))
            {
                dockSite.ToolWindows.Add((ToolWindow)window);
            }
            else if (window is DocumentWindow && !dockSite.DocumentWindows.Contains((DocumentWindow)window))
            {
                dockSite.DocumentWindows.Add((DocumentWindow)window);
            }

            windows[view] = window;
            return window;
        }

        private static object FindView(IDictionary<object, DockingWindow> windows, DockingWindow window)
        {
            return windows.Where(pair => ReferenceEquals(pair.Value, window)).Select(pair => pair.Key).FirstOrDefault();
        }
    }
}
