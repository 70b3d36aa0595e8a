using System;
using System.Collections.Specialized;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopFoundationLayer.FocusHook;

using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Diagnostics = System.Diagnostics;
using GotFocusEventHandler = Callalor.DDP.DesktopFoundationLayer.FocusHook.GotFocusEventHandler;
using LostFocusEventHandler = Callalor.DDP.DesktopFoundationLayer.FocusHook.LostFocusEventHandler;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Collection of engineeringdesktop windows
    /// </summary>
    public class ENGWindowCollection : NameObjectCollectionBase, IDisposable
    {
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool _disposed;
        private readonly DFLFocusHook focusHook;
        private readonly FocusedWindowsList _focusedWindowsList;

        /// <summary>
        /// Constructor
        /// </summary>
        public ENGWindowCollection(ENGFrameWindow frameWindow)
        {
            focusHook = new DFLFocusHook(frameWindow);
            focusHook.GotFocus += new GotFocusEventHandler(this.focusHook_GotFocus);
            focusHook.LostFocus += new LostFocusEventHandler(focusHook_LostFocus);

            // These events are static, so this handler receives handle changes from every tool and
            // document control host, not only those added to this collection.
            ENGToolWindowControlHost.ENGControlHostWndHandleChanged += new ENGControlHostWndHandleChangedEventHandler(this.ENGControlHost_ENGControlHostWndHandleChanged);
            ENGDocumentWindowControlHost.ENGControlHostWndHandleChanged += new ENGControlHostWndHandleChangedEventHandler(this.ENGControlHost_ENGControlHostWndHandleChanged);

            // The history list gets the same hook, so it is created after the hook exists.
            _focusedWindowsList = new FocusedWindowsList(this.focusHook, frameWindow);
        }

        /// <summary>
        /// Observed windows can be registered before the hook is set. Focus events only arrive
        /// after this call.
        /// </summary>
        internal void StartFocusHook()
        {
            focusHook.SetHook();
        }


        /// <summary>
        /// Destructor
        /// </summary>
        ~ENGWindowCollection()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        #region EventHandler-Functions
        public event DocumentWindowGotFocusEventHandler DocumentWindowGotFocus;

        public event ToolWindowGotFocusEventHandler ToolWindowGotFocus;

        public event DocumentWindowLostFocusEventHandler DocumentWindowLostFocus;

        public event ToolWindowLostFocusEventHandler ToolWindowLostFocus;
        #endregion


        private void ControlHandleCreated(object sender, EventArgs args)
        {
            if (sender == null)
            {
                return;
            }

            ENGToolWindowControlHost toolControlHost = sender as ENGToolWindowControlHost;
            if (toolControlHost != null)
            {
                focusHook.AddObservedWindow(toolControlHost.Handle, toolControlHost.Key);
                // The handler is removed after the first handle creation so the host is registered
                // only once. Later handle recreation goes through
                // ENGControlHost_ENGControlHostWndHandleChanged instead. Removing a new delegate
                // instance works because delegates compare by target and method.
                toolControlHost.HandleCreated -= new EventHandler(ControlHandleCreated);
                return;
            }

            ENGDocumentWindowControlHost documentControlHost = sender as ENGDocumentWindowControlHost;
            if (documentControlHost != null)
            {
                // A document host is observed under its creator's key, so the focus key maps back
                // to the entry stored by Add.
                focusHook.AddObservedWindow(documentControlHost.Handle, documentControlHost.DocumentWindowCreator.Key);
                documentControlHost.HandleCreated -= new EventHandler(ControlHandleCreated);
            }
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The hook is disposed only from Dispose(). The finalizer path leaves managed
                // objects alone because they may already be finalized.
                focusHook.Dispose();
            }

            // now disposed
            _disposed = true;
        }

        /// <summary>
        /// Dispose the Desktop
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Add a window to the collection
        /// </summary>
        /// <param name="newWindow">new window</param>
        internal void Add(ENGWindowCreator newWindow)
        {
            // The entry is stored before the host is observed, so a focus event for this key can
            // already find it. NameObjectCollectionBase accepts duplicate keys, and a lookup by
            // key returns the first match.
            BaseAdd(newWindow.Key, newWindow);

            Control hostControl = null;
            var engToolWindow = newWindow.Window as ENGToolWindow;
            var engDocumentWindow = newWindow.Window as ENGDocumentWindow;
            // A window that is neither a tool nor a document window is stored but never observed,
            // so it never raises focus events.
            if (engToolWindow != null)
            {
                hostControl = engToolWindow.ControlHost;
            }
            else if (engDocumentWindow != null)
            {
                hostControl = engDocumentWindow.ControlHost;
            }

            if (hostControl != null)
            {
                // The ControlHost must have a valid Handle to be involved in the window focus check!
                if (hostControl.IsHandleCreated)
                {
                    focusHook.AddObservedWindow(hostControl.Handle, newWindow.Key);
                }
                else
                {
                    // The host has no handle yet, so it is registered from ControlHandleCreated
                    // once its handle exists.
                    hostControl.HandleCreated += new EventHandler(ControlHandleCreated);
                }
            }
        }

        /// <summary>
        /// Finds a <see cref="Window"/> by its host <see cref="Window"/>.
        /// </summary>
        /// <param name="control">The host control of the <see cref="Window"/>.</param>
        /// <returns>A <see cref="Window"/> with the specified host control, else null.</returns>
        public Window FindByHostWindow(Control control)
        {
            for (int i = 0; i < Count; i++)
            {
                var creator = this[i];
                // The object casts force reference comparison, so no overloaded equality operator
                // is used.
                if (((object)creator.ToolWindow == (object)control) || ((object)creator.DocumentWindow == (object)control))
                {
                    return creator.Window;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            // The creator is fetched before BaseRemoveAt, while the entry can still be read. An
            // invalid index makes BaseGet throw before anything is removed.
            ENGWindowCreator windowCreator = BaseGet(index) as ENGWindowCreator;
            RemoveWindowFromFocusedWindowList(windowCreator);

            BaseRemoveAt(index);
        }

        /// <summary>
        /// Removes the element with the specified key
        /// </summary>
        /// <param name="key">The key of the element to remove</param>
        public void Remove(string key)
        {
            // A missing key gives null, which RemoveWindowFromFocusedWindowList ignores.
            ENGWindowCreator windowCreator = BaseGet(key) as ENGWindowCreator;
            RemoveWindowFromFocusedWindowList(windowCreator);
            BaseRemove(key);
        }

        /// <summary>
        /// Gets the value of the element at the specified index from the <see cref="ENGWindowCollection"/>
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The value of the element at the specified index</returns>
        internal ENGWindowCreator this[int index]
        {
            get
            {
                return (ENGWindowCreator)BaseGet(index);
            }
        }

        /// <summary>
        /// Gets the value of the element with the specified key from the <see cref="ENGWindowCollection"/>
        /// </summary>
        /// <param name="key">The key of the element to get</param>
        /// <returns>The value of the element with the specified key</returns>
        internal ENGWindowCreator this[string key]
        {
            get
            {
                // A missing key returns null instead of throwing.
                return (ENGWindowCreator)BaseGet(key);
            }
        }

        internal ENGWindowCreator GetFocusedWindow()
        {
            var windowKey = focusHook.GetFocusedWindowInfo();
            // An empty key returns null without a lookup.
            if (windowKey == String.Empty)
            {
                return null;
            }
            return this[windowKey];
        }


        public DFLFocusHook GetFocusHook()
        {
            return this.focusHook;
        }

        internal FocusedWindowsList FocusedWindowsList { get { return this._focusedWindowsList; } }

        internal void RemoveWindowFromFocusedWindowList(ENGWindowCreator windowCreator)
        {
            if (windowCreator != null)
            {
                _focusedWindowsList.RemoveWindow(windowCreator.Window);
            }
        }

        private void focusHook_LostFocus(object sender, LostFocusEventArgs args)
        {
            // The windows key assigned to the ENGWindowCreator-objects is identical
            // to the key given by the MemberKey-Property of the ENGToolWindowControlHost-
            // and the ENGDocumentWindowControlHost-Object
            ENGWindowCreator windowCreator = this[args.Info];

            // Focus changes of windows not in this collection are ignored.
            if (windowCreator == null)
            {
                return;
            }

            // The document check comes first, so a creator with both set raises only the document
            // event.
            if (windowCreator.DocumentWindow != null)
            {
                // We have a new DocumentWindow !
                OnDocumentWindowLostFocus(windowCreator.Window);
            }
            else if (windowCreator.ToolWindow != null)
            {
                // We have a new ToolWindow !
                OnToolWindowLostFocus((ToolWindow)(object)windowCreator.Window);
            }
        }

        /// <summary>
        /// Informiert ¸ber ein DocumentWindowLostFocus-Ereigniss.
        /// </summary>
        /// <param name="window">Das DocumentWindow, welches den Fokus verloren hat.</param>
        private void OnDocumentWindowLostFocus(Window window)
        {
            if (DocumentWindowLostFocus != null)
            {
                // Benutzer Event aufrufen
                DocumentWindowLostFocus(this, new DocumentWindowLostFocusEventArgs(window));
            }
        }

        /// <summary>
        /// Informiert ¸ber ein ToolWindowLostFocus-Ereigniss.
        /// </summary>
        /// <param name="window">Das ToolWindow, welches den Fokus verloren hat.</param>
        void OnToolWindowLostFocus(ToolWindow window)
        {
            if (ToolWindowLostFocus != null)
            {
                // Benutzer Event aufrufen
                ToolWindowLostFocus(this, new ToolWindowLostFocusEventArgs(window));
            }
        }

        private void focusHook_GotFocus(object sender, GotFocusEventArgs args)
        {
            // The windows key assigned to the ENGWindowCreator-objects is identical
            // to the key given by the MemberKey-Property of the ENGToolWindowControlHost-
            // and the ENGDocumentWindowControlHost-Object
            string windowKey = focusHook.GetFocusedWindowInfo();

            // Unlike LostFocus, the key comes from the hook's current focus and not from the event
            // args. A key not in the collection gives null here.
            ENGWindowCreator windowCreator = this[windowKey];

            if (windowCreator == null)
            {
                return;
            }

            // The history is updated before listeners run, so handlers already see this window in
            // FocusedWindowsList. This holds even when the creator is neither a document nor a
            // tool window.
            _focusedWindowsList.AddFocusedWindow(windowCreator.Window);

            if (windowCreator.DocumentWindow != null)
            {
                // We have a new DocumentWindow !
                OnDocumentWindowGotFocus(windowCreator.Window);
            }
            else if (windowCreator.ToolWindow != null)
            {
                // We have a new ToolWindow !
                OnToolWindowGotFocus((ToolWindow)(object)windowCreator.Window);
            }
        }

        /// <summary>
        /// Informiert ¸ber ein DocumentWindowGotFocus-Ereigniss.
        /// </summary>
        /// <param name="window">Das DocumentWindow, welches den Fokus erhalten hat.</param>
        private void OnDocumentWindowGotFocus(Window window)
        {
            if (DocumentWindowGotFocus != null)
            {
                // Benutzer Event aufrufen
                DocumentWindowGotFocus(this, new DocumentWindowGotFocusEventArgs(window));
            }
        }

        /// <summary>
        /// Informiert ¸ber ein ToolWindowGotFocus-Ereigniss.
        /// </summary>
        /// <param name="window">Das ToolWindow, welches den Fokus erhalten hat.</param>
        private void OnToolWindowGotFocus(ToolWindow window)
        {
            if (ToolWindowGotFocus != null)
            {
                // Benutzer Event aufrufen
                ToolWindowGotFocus(this, new ToolWindowGotFocusEventArgs(window));
            }
        }

        /// <summary>
        /// Event-Method for ENGToolWindowControlHost.ENGControlHostWndHandleChanged:
        /// Replaces the observed window.
        /// </summary>
        /// <param name="sender">Who is the sender.</param>
        /// <param name="args">An event args.</param>
        private void ENGControlHost_ENGControlHostWndHandleChanged(object sender,ENGControlHostWndHandleChangedEventArgs args)
        {
            // The hook swaps the old handle for the recreated one, so a host keeps its key after
            // its window handle is rebuilt.
            focusHook.ReplaceObservedWindow(new IntPtr(args.LastHandle), new IntPtr(args.NewHandle));
        }
    }
}
