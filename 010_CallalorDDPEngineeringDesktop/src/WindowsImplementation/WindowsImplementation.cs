using DDP.CoreServices;
using DDP.DesktopFoundationLayer;
using DDP.DesktopObjects;
using DDP.DesktopServices;
using DDP.DesktopServices.Interfaces;
using DDP.DocumentServices;
using DDP.DocumentServices.Interfaces;
using DDP.DotNetBar;
using DDP.DotNetBarProvider;
using DDP.FoundationObjects;
using DDP.InternalInterfaces;
using DDP.PerspectivesInterfaces;
using DDP.SessionProjectService;
using DDP.WindowProvider;
using Callalor.DDP.EngineeringDesktop.Kernel;
using DDP.LogEvents;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DDP.BarInterface;
using DDP.EngineeringDesktop.KernelCommunication.FrameworkXapResults;
using DDP.PaneItemProvider;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using DDP.UserInterfaceLanguage;
using DDP.DotNetBar.PaneDock;
using DDP.BaseUtils;
using DDP.BaseConfigLoader;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation {
    /// <summary>
    /// Raised when a tool window gains focus. The sender is passed as object, so handlers must cast
    /// it themselves and should not assume a concrete type.
    /// </summary>
    public delegate void ToolWindowGotFocusEventHandler(object sender, ToolWindowGotFocusEventArgs args);
    public delegate void ToolWindowLostFocusEventHandler(object sender, ToolWindowLostFocusEventArgs args);
    /// <summary>
    /// The document window events mirror the tool window pair, each with its own argument type.
    /// </summary>
    public delegate void DocumentWindowGotFocusEventHandler(object sender, DocumentWindowGotFocusEventArgs args);
    public delegate void DocumentWindowLostFocusEventHandler(object sender, DocumentWindowLostFocusEventArgs args);

    /// <summary>
    /// Internal and parameterless, so callers outside this assembly cannot supply it. Any state it
    /// needs must come from what the target method captures.
    /// </summary>
    internal delegate void SetToolWindowActionStates();
}
