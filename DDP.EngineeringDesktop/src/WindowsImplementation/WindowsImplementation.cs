/*
 * Declares delegate types for focus changes on tool and document windows, each taking the sender
 * and a matching event-args object, plus an internal parameterless callback.
 */
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.InternalInterfaces;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Callalor.DDP.BarInterface;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.BaseUtils;
using Callalor.DDP.BaseConfigLoader;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation {
    /// <summary>
    /// Gained and lost focus use separate handler types, so a listener attaches its own method to
    /// each.
    /// </summary>
    public delegate void ToolWindowGotFocusEventHandler(object sender, ToolWindowGotFocusEventArgs args);
    public delegate void ToolWindowLostFocusEventHandler(object sender, ToolWindowLostFocusEventArgs args);
    public delegate void DocumentWindowGotFocusEventHandler(object sender, DocumentWindowGotFocusEventArgs args);
    public delegate void DocumentWindowLostFocusEventHandler(object sender, DocumentWindowLostFocusEventArgs args);

    /// <summary>
    /// Internal, so only code in this assembly can name this delegate.
    /// </summary>
    internal delegate void SetToolWindowActionStates();
}
