/*
 * Tracks the creator objects behind each document and tool window of the engineering desktop,
 * keyed by the string that DFLUtils.GetWindowKey derives from the desktop window. The create
 * methods look that key up first and build and register a new creator only when none is found,
 * then add the new window to the collection's focus list. The destroy methods remove the entry by
 * the same key. The query helpers pick creators by their runtime type. A separate list remembers
 * the floating tool windows hidden by ShowFloatingToolWindows(false), so that a later call with
 * true shows exactly those windows again.
 */
#region Using-Directives

using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;

#endregion

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Manages the window creators of the engineering desktop
    /// </summary>
    internal class ENGWindowCreatorManager : IDisposable
    {
        #region fields

        /// <summary>
        /// Set once Dispose has run, so a second Dispose or the finalizer does nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Holds every registered document and tool creator; it is indexed by window key or by
        /// position, and enumerating it yields the key strings.
        /// </summary>
        private readonly ENGWindowCollection _windowCreatorsCollection;
        private readonly ENGWindowManager _windowManager;

        /// <summary>
        /// Document creators only, kept alongside the main collection:
        /// CreateDocumentWindowFromDesktopObject adds to it and DestroyDocumentWindow removes from
        /// it.
        /// </summary>
        private readonly ArrayList _documentWindowCreators = new ArrayList();
        /// <summary>
        /// Not readonly, because the property setter can replace the whole list.
        /// </summary>
        private ArrayList _toolWindowCreatorsAsDocuments = new ArrayList();

        /// <summary>
        /// Tool window creators hidden by ShowFloatingToolWindows(false), waiting for the call with
        /// true.
        /// </summary>
        private readonly ArrayList _hiddenFloatingWindows = new ArrayList();

        #endregion

        #region constructors

        /// <summary>
        /// windowManager must not be null, since its ParentFrameWindow is read here to build the
        /// creator collection.
        /// </summary>
        public ENGWindowCreatorManager(ENGWindowManager windowManager)
        {
            _windowManager = windowManager;
            _windowCreatorsCollection = new ENGWindowCollection(windowManager.ParentFrameWindow);
        }

        /// <summary>
        /// Passes false, so the finalizer only marks the instance disposed and does not touch the
        /// managed creator collection.
        /// </summary>
        ~ENGWindowCreatorManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// The creator collection is disposed only on the explicit path (disposing true), because
        /// during finalization it may already have been finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _windowCreatorsCollection.Dispose();
            }

            _disposed = true;
        }

        #endregion

        #region public methods

        internal void StartFocusHook()
        {
            _windowCreatorsCollection.StartFocusHook();
        }

        #endregion

        #region properties

        internal ENGWindowCollection WindowCreatorsCollection
        {
            get { return _windowCreatorsCollection; }
        }

        internal ArrayList DocumentWindowCreators
        {
            get { return _documentWindowCreators; }
        }

        internal ArrayList ToolWindowCreatorsAsDocuments
        {
            get { return _toolWindowCreatorsAsDocuments; }
            set { _toolWindowCreatorsAsDocuments = value; }
        }

        #endregion


        #region private methods

        /// <summary>
        /// Returns null for a null window; otherwise it returns whatever creator is stored under
        /// the window's key, with no filter on its type.
        /// </summary>
        internal ENGWindowCreator GetWindowCreator(Window window)
        {
            ENGWindowCreator creator = null;
            if (window != null)
            {
                string windowKey = DFLUtils.GetWindowKey(window);
                creator = _windowCreatorsCollection[windowKey];
            }
            return creator;
        }

        /// <summary>
        /// The key is empty for a null window. A key that belongs to a document creator still sets
        /// key, but the as cast then yields null.
        /// </summary>
        internal ENGToolWindowCreator GetToolWindowCreator(ToolWindow window, out string key)
        {
            ENGToolWindowCreator creator = null;
            key = string.Empty;
            if (window != null)
            {
                key = DFLUtils.GetWindowKey(window);
                creator = _windowCreatorsCollection[key] as ENGToolWindowCreator;
            }
            return creator;
        }

        internal ENGToolWindowCreator GetToolWindowCreator(ToolWindow window)
        {
            string key;
            return GetToolWindowCreator(window, out key);
        }

        internal ENGDocumentWindowCreator GetDocumentWindowCreator(DocumentWindow window)
        {
            string key;
            return GetDocumentWindowCreator(window, out key);
        }

        /// <summary>
        /// Same pattern as the tool lookup: key is empty for null, and the result is null when the
        /// stored creator is not a document creator.
        /// </summary>
        internal ENGDocumentWindowCreator GetDocumentWindowCreator(DocumentWindow window, out string key)
        {
            key = string.Empty;
            if (window != null)
            {
                key = DFLUtils.GetWindowKey(window);
                return _windowCreatorsCollection[key] as ENGDocumentWindowCreator;
            }
            return null;
        }

        /// <summary>
        /// The exact type comparison leaves out subclasses of ENGToolWindowCreator. Matches are
        /// appended to the caller's collection, which must already exist.
        /// </summary>
        internal void GetToolWindowCollection(ref DFLToolWindowCollection toolWindowCollection)
        {
            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                if (_windowCreatorsCollection[index].GetType() == typeof (ENGToolWindowCreator))
                {
                    toolWindowCollection.Add((ToolWindow) _windowCreatorsCollection[index].Window);
                }
            }
        }

        /// <summary>
        /// Same exact-type filter as the tool version, applied to document creators.
        /// </summary>
        internal void GetDocumentWindowCollection(ref DFLDocumentWindowCollection documentWindowCollection)
        {
            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                if (_windowCreatorsCollection[index].GetType() == typeof (ENGDocumentWindowCreator))
                {
                    documentWindowCollection.Add((DocumentWindow) _windowCreatorsCollection[index].Window);
                }
            }
        }

        /// <summary>
        /// Counts only exact ENGDocumentWindowCreator instances; for example, three document
        /// creators and two tool creators give 3.
        /// </summary>
        internal int GetDocumentWindowCount()
        {
            int count = 0;
            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                if (_windowCreatorsCollection[index].GetType() == typeof (ENGDocumentWindowCreator))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// With false, only tool windows that are floating (not docked), visible and not displayed
        /// as a document window get hidden and remembered. With true, exactly those are shown again
        /// and the list is emptied, so a second call with true shows nothing.
        /// </summary>
        internal void ShowFloatingToolWindows(bool show)
        {
            if (!show)
            {
                foreach (string key in _windowCreatorsCollection)
                {
                    Window window = _windowCreatorsCollection[key].Window;
                    if (window is ToolWindow)
                    {
                        ToolWindow floatingToolWindow = window as ToolWindow;
                        ENGToolWindowCreator currentCreator = _windowCreatorsCollection[key] as ENGToolWindowCreator;

                        if (currentCreator != null)
                        {
                            if (!floatingToolWindow.Docked && floatingToolWindow.Visible &&
                                !currentCreator.DisplayedAsDocumentWindow)
                            {
                                currentCreator.ShowToolWindow(false);
                                _hiddenFloatingWindows.Add(currentCreator);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (ENGToolWindowCreator creator in _hiddenFloatingWindows)
                {
                    creator.ShowToolWindow(true);
                }
                _hiddenFloatingWindows.Clear();
            }
        }

        /// <summary>
        /// Returns true when a creator already existed and was only activated, and false when a new
        /// creator was built and registered.
        /// </summary>
        public bool CreateDocumentWindowFromDesktopObject(DocumentWindow documentWindow)
        {
            bool newWindowCreated = true;

            string key;
            ENGDocumentWindowCreator creator = GetDocumentWindowCreator(documentWindow, out key);

            if (creator != null)
            {
                creator.Activate();
            }
            else
            {
                ENGDocumentWindowCreator newCreator = new ENGDocumentWindowCreator();
                // The key must be set before the creator is added, since the collection is later
                // searched by this key.
                newCreator.Key = key;
                newCreator.CreateDocumentWindowFromDesktopObject(documentWindow);
                _windowCreatorsCollection.Add(newCreator);
                _documentWindowCreators.Add(newCreator);

                // GetWindow searches the collection by host control, so this works only after the
                // Add above.
                WindowCreatorsCollection.FocusedWindowsList.AddFocusedWindow(
                    GetWindow(newCreator.DocumentWindow));

                newWindowCreated = false;
            }
            return newWindowCreated;
        }

        /// <summary>
        /// On return the out value is the existing creator if one is registered. It is null if a
        /// docked host with the same key exists without a creator, and otherwise it is the new
        /// creator.
        /// </summary>
        internal void CreateToolWindowFromDesktopObject(ToolWindow toolWindow, out ENGToolWindowCreator toolWindowCreator)
        {
            string windowKey = DFLUtils.GetWindowKey(toolWindow);

            toolWindowCreator = _windowCreatorsCollection[windowKey] as ENGToolWindowCreator;
            if (toolWindowCreator != null)
            {
                Trace.WriteLine("The tool window with the key " + windowKey + " does already exist in creator collection!");
                return;
            }
            else
            {
                // Scans the docking manager's controls for a tool window host with the same key,
                // which catches a window that is hosted but has no registered creator.
                IEnumerator enumerator = _windowManager.DockingManager.Controls;
                while (enumerator.MoveNext())
                {
                    ENGToolWindowControlHost toolWindowControlHost = enumerator.Current as ENGToolWindowControlHost;
                    if (toolWindowControlHost != null && toolWindowControlHost.Key == windowKey)
                    {
                        Trace.WriteLine("The tool window with the key " + windowKey + " does already exist!");
                        return;
                    }
                }
                // Same order as document creation: set the key, create the window, register it,
                // then add it to the focus list.
                toolWindowCreator = new ENGToolWindowCreator();
                toolWindowCreator.Key = windowKey;
                toolWindowCreator.CreateToolWindowFromDesktopObject(toolWindow);
                _windowCreatorsCollection.Add(toolWindowCreator);

                WindowCreatorsCollection.FocusedWindowsList.AddFocusedWindow(
                    GetWindow(toolWindowCreator.ToolWindow));
            }
        }

        /// <summary>
        /// Does nothing for an unknown or null window. Here the window is destroyed before its
        /// entry is removed, the reverse of DestroyDocumentWindow.
        /// </summary>
        internal void DestroyToolWindow(ToolWindow toolWindow)
        {
            string windowKey;
            ENGWindowCreator creator = GetToolWindowCreator(toolWindow, out windowKey);
            if (creator == null)
                return;

            // close the tool window
            creator.Destroy();

            // remove the tool window from the window creators manager
            _windowCreatorsCollection.Remove(windowKey);
        }

        /// <summary>
        /// A null control short-circuits to null; otherwise the collection finds the window hosted
        /// by that control.
        /// </summary>
        internal Window GetWindow(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return null;
            }

            return _windowCreatorsCollection.FindByHostWindow(control);
        }

        /// <summary>
        /// Linear scan with a case-insensitive comparison, so a key that differs only in letter
        /// case still matches; the first match wins.
        /// </summary>
        internal Window GetWindow(string searchedKey)
        {
            foreach (string key in _windowCreatorsCollection)
            {
                if (string.Compare(key, searchedKey, true) == 0)
                {
                    return _windowCreatorsCollection[key].Window;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the creator from both the keyed collection and the document list before
        /// destroying it, and returns true only when a creator was found.
        /// </summary>
        internal bool DestroyDocumentWindow(DocumentWindow documentWindow)
        {
            bool creatorDestroyed = false;
            string key;
            ENGDocumentWindowCreator creator = GetDocumentWindowCreator(documentWindow, out key);

            if (creator != null)
            {
                // remove the document window from the window creators manager
                _windowCreatorsCollection.Remove(key);
                _documentWindowCreators.Remove(creator);
                // finally destroy the window
                creator.Destroy();
                creatorDestroyed = true;
            }

            return creatorDestroyed;
        }


        /// <summary>
        /// Every document and tool creator gets its MDI placement applied. The continue skips the
        /// tool cast once a document creator has matched.
        /// </summary>
        internal void UpdateWindowsForMDI()
        {
            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                ENGDocumentWindowCreator documentCreator = _windowCreatorsCollection[index] as ENGDocumentWindowCreator;
                if (documentCreator != null)
                {
                    documentCreator.DocumentWindowPlacementHelper.SetWindowMDIPlacement();
                    continue;
                }


                ENGToolWindowCreator toolCreator = _windowCreatorsCollection[index] as ENGToolWindowCreator;
                if (toolCreator != null)
                {
                    toolCreator.ToolWindowPlacementHelper.SetWindowMDIPlacement();
                }
            }
        }

        /// <summary>
        /// Only the last window state is recorded here, for document creators and for tool creators
        /// currently shown as document windows.
        /// </summary>
        internal void UpdateWindowsStateForMDI()
        {
            // When the configured default MDI state is Maximized, nothing is recorded.
            if (_windowManager.ParentFrameWindow.ConfigurationFileLoader.DefaultMDIWindowState == FormWindowState.Maximized)
            {
                // no need to update anything
                return;
            }

            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                ENGDocumentWindowCreator documentCreator = _windowCreatorsCollection[index] as ENGDocumentWindowCreator;
                if (documentCreator != null)
                {
                    documentCreator.DocumentWindowPlacementHelper.UpdateLastWindowState();
                    continue;
                }

                ENGToolWindowCreator toolCreator = _windowCreatorsCollection[index] as ENGToolWindowCreator;
                if (toolCreator != null && toolCreator.ToolWindow.IsAsDocumentWindow)
                {
                    toolCreator.ToolWindowPlacementHelper.UpdateLastWindowState();
                }
            }
        }

        /// <summary>
        /// Unlike UpdateWindowsForMDI, only tool window creators get SetWindowMDIPlacement here;
        /// document creators are skipped.
        /// </summary>
        internal void SaveWindowsForMDI()
        {
            for (int index = 0; index < _windowCreatorsCollection.Count; index++)
            {
                ENGDocumentWindowCreator documentCreator = _windowCreatorsCollection[index] as ENGDocumentWindowCreator;
                if (documentCreator == null)
                {
                    ENGToolWindowCreator toolCreator = _windowCreatorsCollection[index] as ENGToolWindowCreator;
                    if (toolCreator != null)
                    {
                        toolCreator.ToolWindowPlacementHelper.SetWindowMDIPlacement();
                    }
                }
            }
        }

        /// <summary>
        /// The focus tracking itself lives in the creator collection, which StartFocusHook starts.
        /// </summary>
        internal ENGWindowCreator GetFocusedWindowCreator()
        {
            return _windowCreatorsCollection.GetFocusedWindow();
        }

        /// <summary>
        /// Returns false for an unregistered window. A creator shown as a document window reports
        /// that window's Visible. Otherwise a visible tool window further defers to the docking
        /// manager's dock visibility.
        /// </summary>
        internal bool GetVisibleStateForToolWindow(ENGToolWindow window)
        {
            bool visible = false;
            string key;

            ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(window, out key);

            if (toolWindowCreator != null)
            {
                if (toolWindowCreator.DocumentWindow != null)
                {
                    visible = toolWindowCreator.DocumentWindow.Visible;
                }
                else if (toolWindowCreator.ToolWindow != null)
                {
                    visible = toolWindowCreator.ToolWindow.Visible;

                    if (toolWindowCreator.ToolWindow.Visible)
                    {
                        visible = _windowManager.DockingManager.ENGGetDockVisibility(toolWindowCreator.ToolWindow);

                    }
                }
            }

            return visible;
        }
        #endregion public methode

        #region IDisposable member method
        /// <summary>
        /// The explicit path, which also disposes the creator collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
