// Stand-in for the Actipro WPF docking: floating ("rafting") windows of a dock site.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Docking.Primitives
{
    /// <summary>
    /// A top-level window that holds floating docking windows.
    /// </summary>
    public interface IRaftingWindow
    {
        RaftingHost RaftingHost { get; }

        void Show();

        void Close();
    }

    /// <summary>
    /// The content of a rafting window: the container of the floating docking windows.
    /// </summary>
    public class RaftingHost : ContentControl
    {
        public RaftingHost(DockSite dockSite)
        {
            DockSite = dockSite;
        }

        public DockSite DockSite { get; private set; }
    }

    /// <summary>
    /// The rafting window a dock site makes unless it is told otherwise: a tool-style WPF window owned by
    /// the dock site's window.
    /// </summary>
    public class RaftingWindow : Window, IRaftingWindow
    {
        public RaftingWindow(RaftingHost raftingHost)
        {
            RaftingHost = raftingHost;
            Content = raftingHost;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            Width = 300;
            Height = 300;
            var owner = raftingHost.DockSite == null ? null : GetWindow(raftingHost.DockSite);
            if (owner != null && owner.IsLoaded)
            {
                Owner = owner;
            }
        }

        public RaftingHost RaftingHost { get; private set; }
    }
}
