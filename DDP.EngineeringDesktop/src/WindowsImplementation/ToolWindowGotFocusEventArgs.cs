/*
 * Event argument types that carry the window gaining or losing focus, one type for each case.
 * Tool-window events carry a ToolWindow, and document-window events carry a general Window.
 */
using System;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Carries the tool window that received focus.
    /// </summary>
    public class ToolWindowGotFocusEventArgs : EventArgs
    {
        private readonly ToolWindow _toolWindow;

        public ToolWindow ToolWindow
        {
            get { return _toolWindow; }
        }
        public ToolWindowGotFocusEventArgs( ToolWindow toolWindow )
        {
            _toolWindow = toolWindow;
        }
    }

    /// <summary>
    /// Carries the tool window that lost focus.
    /// </summary>
    public class ToolWindowLostFocusEventArgs : EventArgs
    {
        private readonly ToolWindow _toolWindow;

        public ToolWindow ToolWindow
        {
            get { return _toolWindow; }
        }
        public ToolWindowLostFocusEventArgs( ToolWindow toolWindow )
        {
            _toolWindow = toolWindow;
        }
    }

    /// <summary>
    /// Carries the window that received focus, typed as Window rather than a document-specific
    /// type.
    /// </summary>
    public class DocumentWindowGotFocusEventArgs : EventArgs
    {
        private readonly Window _documentWindow;

        public Window DocumentWindow
        {
            get { return _documentWindow; }
        }
        public DocumentWindowGotFocusEventArgs(Window documentWindow)
        {
            _documentWindow = documentWindow;
        }
    }

    /// <summary>
    /// Carries the window that lost focus, typed as Window.
    /// </summary>
    public class DocumentWindowLostFocusEventArgs : EventArgs
    {
        private readonly Window _documentWindow;

        public Window DocumentWindow
        {
            get { return _documentWindow; }
        }
        public DocumentWindowLostFocusEventArgs(Window documentWindow)
        {
            _documentWindow = documentWindow;
        }
    }
}
