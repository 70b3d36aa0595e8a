/*
 * Docking site whose floating windows are bound to the Prism region manager of the window that
 * hosts the site.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;
using System.Windows;
using System.Windows.Data;
using Microsoft.Practices.Prism.Regions;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class PrismDockSite : DockSite
    {
        protected override IRaftingWindow CreateRaftingWindow(RaftingHost raftingHost)
        {
            var raftingWindow = base.CreateRaftingWindow(raftingHost);

            var dockWindow = Window.GetWindow(this);
            var window = raftingWindow as Window;
            // A floating window is its own top-level window, outside the host window's tree, so
            // the binding gives it the host window's RegionManager value and follows later changes
            // to it. The binding is skipped when the site is not yet in a window or the rafting
            // window is not a WPF Window.
            if (dockWindow != null && window != null)
            {
                window.SetBinding(RegionManager.RegionManagerProperty, new Binding
                {
                    Source = dockWindow,
                    Path = new PropertyPath(RegionManager.RegionManagerProperty)
                });
            }

            return raftingWindow;
        }

    }
}
